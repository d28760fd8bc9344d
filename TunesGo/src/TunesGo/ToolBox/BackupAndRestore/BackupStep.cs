/*
 * Backup steps numbered from 1: prepare, scan, backing and completion, with Cancelled last at 6.
 */
namespace TunesGo.ToolBox.BackupAndRestore
{
    /// <summary>
    /// Backup procedures
    /// </summary>
    public enum BackupStep
    {
        Prepare = 1,
        ScanFiles,
        ScanFilesFinished,
        Backing,
        BackupCompleted,
        Cancelled,
    }
}
