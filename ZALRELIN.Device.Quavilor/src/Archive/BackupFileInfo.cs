/*
 * Represents one found backup: either a folder, or a single .spb file with a cached copy
 * directory. The device is created lazily on the first read of Device. It points at the cached
 * copy when there is one, otherwise at the path itself. Name follows the same split, and Delete
 * closes that device before removing the cached copy, the file and the directory.
 */
using System;
using System.IO;
namespace ZALRELIN.Device.Quavilor.Archive
{
    /// <summary>
    /// 备份文件对象
    /// </summary>
    public class BackupFileInfo : MutableDirectoryInfo, IBackupFileInfo
    {
        QuavilorBackupDevice device;
        DateTime creationTime;
        DirectoryInfo tempDirInfo;

        public BackupFileInfo(string filePath)
            : base(filePath)
        {
            // For the three-argument form this value is overwritten by showTime.
            this.creationTime = System.IO.Directory.GetCreationTime(filePath);
        }

        public BackupFileInfo(string filePath, string tempFilePath, DateTime showTime)
            : this(filePath)
        {
            this.creationTime = showTime;
            this.tempDirInfo = new System.IO.DirectoryInfo(tempFilePath);
        }

        public new string Name
        {
            get
            {
                if (tempDirInfo != null)
                {
                    // For a .spb entry this is the last folder of the cache path, which is the
                    // .spb file name without its extension.
                    return System.IO.Path.GetFileNameWithoutExtension(tempDirInfo.FullName);
                }
                else
                {
                    // Reading Name on a folder entry creates and keeps the device through the
                    // Device property. base.Name is used when DisplayName is null or empty.
                    string name = Device.DeviceInfo.DisplayName;
                    return string.IsNullOrEmpty(name) ? base.Name : name;
                }
            }
        }

        public string FilePath
        {
            get { return base.FullName; }
        }

        public DateTime CreationTime
        {
            get
            {
                return creationTime;
            }
            set
            {
                creationTime = value;
            }
        }

        public override long Length
        {
            // Always -1; no size is reported for a backup.
            get { return -1; }
        }

        public override void Delete()
        {
            // The device is closed first if it has been opened; errors while deleting are ignored.
            if (device != null)
            {
                device.DisConnect();
                device.Dispose();
                device = null;
            }
            try
            {
                if (tempDirInfo != null)
                {
                    // The cache copy is removed recursively. File.Exists covers .spb entries,
                    // whose path is a file, and base.Delete covers folder entries. Any exception
                    // ends all remaining steps silently.
                    tempDirInfo.Delete(true);
                }
                if (System.IO.File.Exists(FullName))
                {
                    System.IO.File.Delete(FullName);
                }
                base.Delete();
            }
            catch { }
        }

        public IMobileDevice Device
        {
            get
            {
                if (device == null)
                {
                    if (tempDirInfo != null)
                    {
                        // The device reads from the cached copy, never from the original .spb
                        // path.
                        device = new QuavilorBackupDevice(tempDirInfo.FullName);
                    }
                    else
                    {
                        device = new QuavilorBackupDevice(FullName);
                    }
                }
                return device;
            }

        }

        /// <summary>
        /// 获取一个值，表示备份是否加密
        /// </summary>
        public bool IsEncryption
        {
            get
            {
                // Always false; no backup is reported as encrypted.
                return false;
            }
        }

    }
}
