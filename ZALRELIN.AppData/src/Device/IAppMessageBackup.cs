namespace ZALRELIN.Device
{
    /// <summary>
    /// A chat app's manager whose files can be saved to and restored from an iOS backup.
    /// </summary>
    public interface IAppMessageBackup
    {
        IAsyncTask SaveAppFilesTask(IIOSBackupStorage backupinfo, SyncCompletedHandler completed, object userstate);

        IAsyncTask RestoreAppFilesTask(IIOSBackupStorage backupinfo, string restoredir, SyncCompletedHandler completed, object userstate);
    }
}
