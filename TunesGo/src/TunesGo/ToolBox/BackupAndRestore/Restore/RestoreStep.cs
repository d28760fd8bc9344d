/*
 * Restore steps in order from 0: choose a backup file, load and select items, restore, finish,
 * with Cancelled at 5.
 */
namespace TunesGo.ToolBox.BackupAndRestore.Restore
{
    public enum RestoreStep
    {
        SelectBackupFile,
        LoadBackupItem,
        SelectRestoreItem,
        Restoring,           
        RestoreFinished,
        Cancelled,
    }
}
