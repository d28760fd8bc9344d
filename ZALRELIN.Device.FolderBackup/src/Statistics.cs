namespace ZALRELIN.Device.FolderBackup
{
    /// <summary>
    /// Statistics of a backup folder: the space figures of the drive that holds it, which is what
    /// StorageInfos then shows.
    /// </summary>
    class Statistics : IDataStatistics
    {
        BackupDevice device;

        public Statistics(BackupDevice device)
        {
            this.device = device;
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return device.StorageInfos.Load(completed, userState);
        }
    }
}
