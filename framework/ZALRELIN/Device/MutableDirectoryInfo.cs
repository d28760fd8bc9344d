using System;
using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A local folder, such as a backup folder. The wrapped DirectoryInfo caches what it read;
    /// Refresh reads it again.
    /// </summary>
    public class MutableDirectoryInfo
    {
        protected DirectoryInfo directoryInfo;

        public MutableDirectoryInfo(string path)
        {
            directoryInfo = new DirectoryInfo(path);
        }

        public string FullName
        {
            get { return directoryInfo.FullName; }
        }

        public virtual string Name
        {
            get { return directoryInfo.Name; }
        }

        /// <summary>
        /// Total size of the files below the folder; 0 when it does not exist.
        /// </summary>
        public virtual long Length
        {
            get
            {
                long length = 0;
                if (directoryInfo.Exists)
                {
                    foreach (FileInfo file in directoryInfo.GetFiles("*", SearchOption.AllDirectories))
                    {
                        length += file.Length;
                    }
                }
                return length;
            }
        }

        public virtual DateTime CreationTime
        {
            get { return directoryInfo.CreationTime; }
        }

        public void Refresh()
        {
            directoryInfo.Refresh();
        }

        /// <summary>
        /// Removes the folder with all it holds; a folder that is already gone is no error.
        /// </summary>
        public virtual void Delete()
        {
            if (Directory.Exists(directoryInfo.FullName))
            {
                directoryInfo.Delete(true);
            }
            directoryInfo.Refresh();
        }

        /// <summary>
        /// A file below the folder, given by its path relative to the folder.
        /// </summary>
        public IMutableFileInfo GetFile(string relativePath)
        {
            return new MutableFileInfo(Path.Combine(directoryInfo.FullName, relativePath));
        }
    }
}
