/*
 * Describes an old-format backup folder as device base info. The folder path goes to the base with
 * the BackupOld platform id and empty strings for the other fields. Path returns the base Id, and
 * both setters and Delete throw NotSupportedException.
 */
using System;
using System.IO;

namespace ZALRELIN.Device.FolderBackup
{
    class BackupBaseInfo : DeviceBaseInfo, IBackupDeviceBaseInfo
    {
        public BackupBaseInfo(string path)
            :base(path, string.Empty, string.Empty, 
                    string.Empty, string.Empty, 
                    string.Empty, MobilePlatformID.BackupOld, string.Empty, string.Empty, false)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region IBackupBaseInfo Members

        public string Path
        {
            get
            {
                return this.Id;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public DateTime AddedTime
        {
            get
            {
                string path = Path;
                try
                {
                    // The added time is taken from the text after the last underscore, read as 14
                    // digits of year, month, day, hour, minute and second. With no underscore the
                    // whole path is tried, and any parse failure falls back to the folder's
                    // creation time.
                    int last = path.LastIndexOf("_");
                    return DateTime.ParseExact(path.Substring(last + 1, path.Length - last - 1), "yyyyMMddHHmmss", null);
                }
                catch
                {
                    return Directory.GetCreationTime(path);
                }
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public DateTime ModifiedTime
        {
            get
            {
                return Directory.GetLastWriteTime(Path);
            }
        }

        public void Delete()
        {
            throw new NotSupportedException();
        }


        #endregion
    }
}
