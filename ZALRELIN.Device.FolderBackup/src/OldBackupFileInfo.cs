/*
 * Exposes an old-format backup folder as an IBackupFileInfo whose Device is a BackupDevice opened
 * lazily on that folder. Delete disconnects and disposes that device and removes its folder tree
 * before the base delete runs.
 */
using System.IO;

namespace ZALRELIN.Device.FolderBackup
{
    public class OldBackupFileInfo : MutableDirectoryInfo, IBackupFileInfo
    {
        BackupDevice device;

        public OldBackupFileInfo(string dir)
            : base(dir) 
            {
            }

        #region IBackupFileInfo Members

        public string FilePath
        {
            get
            {
                return this.FullName;
            }
        }

        public IMobileDevice Device
        {
            get
            {
                // Created on first access and cached, so each info object holds at most one
                // BackupDevice until Delete clears it.
                if (device == null)
                {
                    device = new BackupDevice(this.FullName);                    
                }
                return device;
            }
        }

        public long Length
        {
            get
            {
                // Always -1 for a folder backup.
                return -1;
            }
        }

        public override void Delete()
        {
            if (device != null)            
            {                
                device.DisConnect();
                if (Directory.Exists(device.Path))
                {
                    Directory.Delete(device.Path, true);
                }
                device.Dispose();
                device = null;
            }
            base.Delete();
        }

        public bool IsEncryption
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
}
