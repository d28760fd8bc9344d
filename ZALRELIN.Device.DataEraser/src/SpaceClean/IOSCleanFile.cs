/*
 * Plain data record describing one file for cleaning, whose public fields CleanFile reads and
 * writes directly.
 */
using System;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.SpaceClean
{
    internal class IOSCleanFile : DataRecord
    {
        public string FileName;
        public string FilePath;
        public string Extension;
        public long Size;
        public CleanKind Kind;
        public DateTime CreationTime;
        public DateTime LastWriteTime;
        public DateTime LastAccessTime;

        public IOSCleanFile()
            : base()
        {
        }

        /// <summary>
        /// Copies name, path, extension, times and length from a file-system entry; Kind is not set
        /// and stays at its default.
        /// </summary>
        public IOSCleanFile(IFileSystemInfo item)
        {
            FileName = item.Name;
            FilePath = item.FullName;
            Extension = item.Extension;
            LastAccessTime = item.LastAccessTime;
            LastWriteTime = item.LastWriteTime;
            CreationTime = item.CreationTime;
            Size = item.GetLength();
        }
    }
}
