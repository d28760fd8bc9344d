using System.Windows.Forms;
using TunesGo.Controls;
using TunesGo.DeviceRes.Information.Contact;
using TunesGo.ToolBox.BackupAndRestore.Restore;
using ZALRELIN.Device;
using ZALRELIN.Device.Backup;
using wd = System.Drawing;
using wf = System.Windows.Forms;

namespace TunesGo.ToolBox.BackupAndRestore.Restore
{
    /// <summary>
    ///  Choose the backup files that needed to restore
    /// </summary>
    public enum BackupFileType
    {
        /// <summary>
        /// Formats of backup files that can be restored. Each one needs its own reader.
        /// </summary>
        OldTunesGo,                  // TunesGo previous version
        TunesGo,                     // TunesGo new version
        MobileGo,                    // MobileGo backup file
        MobileTrans                  // MobileTrans backup files
    }
}
