namespace ZALRELIN.Device
{
	public static class IMobileStatisticsHelper
	{
		/// <summary>Counts the items; a count is always read again, whatever the kind.</summary>
		public static IAsyncTask LoadStat(this IMobileStatistics statistics, SyncLoadKind kind, SyncCompletedHandler completed, object userState)
		{
			return statistics.LoadStat(completed, userState);
		}
	}
}
