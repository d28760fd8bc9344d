/*
 * Which job a backup-and-restore flow runs, with None at 0 for neither.
 */
using TunesGo.Controls;
using wd = System.Drawing;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public enum TransferType
    {
        None,
        Backup,
        Restore
    }
}
