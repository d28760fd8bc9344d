namespace ZALRELIN.Device
{
    /// <summary>
    /// Counts and sizes of the device's data, loaded with Load.
    /// </summary>
    public interface IDataStatistics
    {
        IAsyncTask Load(SyncCompletedHandler completed, object userState);
    }
}
