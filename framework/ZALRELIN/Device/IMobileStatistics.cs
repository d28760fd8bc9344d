namespace ZALRELIN.Device
{
    /// <summary>
    /// A list that can count its items without loading them all.
    /// </summary>
    public interface IMobileStatistics
    {
        IStatItem StatItem { get; }

        IAsyncTask LoadStat(SyncCompletedHandler completed, object userState);
    }
}
