namespace ZALRELIN.Device
{
	public static class IMobileTransactionHelper
	{
		public static IAsyncTask Commit(IMobileTransaction transaction, SyncCompletedHandler completed = null, object userState = null)
		{
			return transaction.Commit(completed, userState);
		}
	}
}
