using System;
using System.IO;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A file or folder of an archive's file system.</summary>
    internal class ArchiveFileInfo : IDeviceFileInfo
    {
        private readonly FileSystemInfo info;

        public ArchiveFileInfo(FileSystemInfo info, string path)
        {
            this.info = info;
            this.Path = path;
        }

        public string Name
        {
            get { return this.info.Name; }
        }

        public string Path { get; private set; }

        public long Length
        {
            get { return this.IsFolder ? 0 : ((FileInfo)this.info).Length; }
        }

        public FileSystemType FileType
        {
            get { return this.IsFolder ? FileSystemType.Directory : FileSystemType.File; }
        }

        public FileAttribute FileAttributes
        {
            get { return FileAttribute.Normal; }
        }

        public bool IsFolder
        {
            get { return this.info is DirectoryInfo; }
        }

        public bool HasChildFolder
        {
            get { return this.IsFolder && ((DirectoryInfo)this.info).GetDirectories().Length > 0; }
        }

        /// <summary>Where the entry leads: itself, as an archive holds no links.</summary>
        public string ShortCutPath
        {
            get { return this.Path; }
        }

        public DateTime CreationTime
        {
            get { return this.info.CreationTime; }
        }

        public DateTime LastWriteTime
        {
            get { return this.info.LastWriteTime; }
        }
    }
}
