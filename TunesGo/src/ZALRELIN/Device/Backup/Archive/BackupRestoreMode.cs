namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>What a backup's device is opened for.</summary>
    public enum BackupRestoreMode
    {
        Backup,
        Restore,
    }
}
