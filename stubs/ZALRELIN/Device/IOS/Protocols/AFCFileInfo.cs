// Stand-in for AFC: an entry of a listing, on the stand-in phone's folder.
using System;
using System.IO;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class AFCFileInfo : IFileSystemInfo, IFileProvider
    {
        private readonly FileSystemInfo local;

        public AFCFileInfo(string devicePath, FileSystemInfo local)
        {
            this.FullName = devicePath;
            this.local = local;
        }

        public string FullName { get; private set; }

        public string Name
        {
            get { return this.local.Name; }
        }

        public string Extension
        {
            get { return this.local.Extension; }
        }

        public FileSystemType FileType
        {
            get { return this.local is DirectoryInfo ? FileSystemType.Directory : FileSystemType.File; }
        }

        public bool Exists
        {
            get { return this.local.Exists; }
        }

        public DateTime CreationTime
        {
            get { return this.local.CreationTime; }
        }

        public DateTime LastWriteTime
        {
            get { return this.local.LastWriteTime; }
        }

        public DateTime LastAccessTime
        {
            get { return this.local.LastAccessTime; }
        }

        public long Length
        {
            get { return this.local is FileInfo ? ((FileInfo)this.local).Length : 0; }
        }

        public Stream OpenRead(FileOptions options)
        {
            return new FileStream(this.local.FullName, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, options);
        }
    }
}
