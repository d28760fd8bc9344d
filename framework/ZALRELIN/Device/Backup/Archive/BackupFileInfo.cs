using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ZALRELIN.Common;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// A backup in the program's own format: an archive folder packed into one zip file (or such
    /// a folder left unpacked). Its device unpacks it into a folder of its own when first used, and
    /// packs it again when disposed after anything was written to it.
    /// </summary>
    public class BackupFileInfo : IBackupFileInfo
    {
        public const string Extension = ".bak";

        private ArchiveDevice device;

        public BackupFileInfo(string filePath)
        {
            this.BaseInfo = new ArchiveBaseInfo(filePath);
        }

        /// <summary>A new backup of the source device at the path; it takes the source's identity.</summary>
        public BackupFileInfo(string filePath, IMobileDevice source)
            : this(filePath)
        {
            ((IMobileAssignable)this.Device.DeviceInfo).Assign(source.DeviceInfo);
        }

        internal ArchiveBaseInfo BaseInfo { get; private set; }

        public string Name
        {
            get { return Path.GetFileNameWithoutExtension(this.FilePath); }
        }

        /// <summary>Follows the path of the device's base info, which the backup page may change.</summary>
        public string FilePath
        {
            get { return this.BaseInfo.Path; }
        }

        public DateTime CreationTime
        {
            get { return this.Exists ? this.BaseInfo.ModifiedTime : DateTime.Now; }
        }

        public long Length
        {
            get { return File.Exists(this.FilePath) ? new FileInfo(this.FilePath).Length : 0; }
        }

        public bool IsEncryption
        {
            get { return false; }
        }

        public IMobileDevice Device
        {
            get
            {
                lock (this)
                {
                    return this.device ?? (this.device = new ArchiveDevice(this));
                }
            }
        }

        private bool Exists
        {
            get { return File.Exists(this.FilePath) || Directory.Exists(this.FilePath); }
        }

        public void Delete()
        {
            this.BaseInfo.Delete();
        }

        /// <summary>Whether the file or folder is a backup of this format.</summary>
        public static bool IsBackup(string path)
        {
            if (Directory.Exists(path))
            {
                return File.Exists(System.IO.Path.Combine(path, ArchiveDevice.DeviceInfoFileName));
            }
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                using (ZipFile zip = new ZipFile(path))
                {
                    return zip.FindEntry(ArchiveDevice.DeviceInfoFileName, true) >= 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The file name of a new backup of the device: its name and the time.</summary>
        public static string GetFileName(IMobileDevice device, DateTime time)
        {
            return string.Format("{0}_{1:yyyyMMdd_HHmmss}{2}", PathUtils.ReplaceFileNameInvalidChars(device.DeviceInfo.DisplayName, '_'), time, Extension);
        }

        /// <summary>The folder to work in: the backup folder itself, or a new one the file is unpacked into.</summary>
        internal string Open()
        {
            if (Directory.Exists(this.FilePath))
            {
                return this.FilePath;
            }
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ZALRELIN.Archive", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            if (File.Exists(this.FilePath))
            {
                ZipHelper.UnZipFile(this.FilePath, folder);
            }
            return folder;
        }

        /// <summary>Packs the unpacked folder into the file when it was changed, then drops it.</summary>
        internal void Close(string folder, bool changed)
        {
            if (string.Equals(folder, this.FilePath, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            if (changed)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(this.FilePath)));
                new FastZip().CreateZip(this.FilePath, folder, true, null);
            }
            Directory.Delete(folder, true);
        }
    }
}
