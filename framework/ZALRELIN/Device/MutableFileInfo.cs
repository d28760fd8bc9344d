using System;
using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A local file used as a provider and as a consumer of content. The wrapped FileInfo caches
    /// what it read; Refresh reads it again.
    /// </summary>
    public class MutableFileInfo : IMutableFileInfo
    {
        protected FileInfo fileInfo;

        public MutableFileInfo(string fileName)
        {
            fileInfo = new FileInfo(fileName);
        }

        public string FullName
        {
            get { return fileInfo.FullName; }
        }

        public virtual string Name
        {
            get { return fileInfo.Name; }
        }

        public bool Exists
        {
            get { return fileInfo.Exists; }
        }

        public virtual long Length
        {
            get { return fileInfo.Length; }
        }

        public virtual DateTime CreationTime
        {
            get { return fileInfo.CreationTime; }
        }

        public void Refresh()
        {
            fileInfo.Refresh();
        }

        public virtual void Delete()
        {
            fileInfo.Delete();
            fileInfo.Refresh();
        }

        public Stream OpenRead(FileOptions options)
        {
            return new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, options);
        }

        /// <summary>
        /// Creates the folder when needed and truncates an existing file.
        /// </summary>
        public Stream Create(FileOptions options)
        {
            fileInfo.Directory.Create();
            return new FileStream(fileInfo.FullName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read, 4096, options);
        }
    }
}
