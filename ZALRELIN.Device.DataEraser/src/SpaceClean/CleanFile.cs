/*
 * Wraps an IOSCleanFile record so that a file found during a space scan can be handled through the
 * shared file-system info interfaces. Every name, path, size, kind and time property reads or
 * writes the record directly, and nothing is fetched from the device. Facts the record does not
 * hold are fixed answers: the file always exists, is a hosted plain file with Normal attributes,
 * and its link target is its own path. The owning CleanFileList is stored at construction.
 */
using System;
using System.IO;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.SpaceClean
{
    internal class CleanFile : DataItem<IOSCleanFile>, ICleanFile, IFileSystemInfo, IFileSystemObject, IFileSystemInfoExists, IFileSystemInfoTime
    {
        private CleanFileList owner;

        /// <summary>
        /// Only sets FilePath on the record; FileName, Kind, Size and Extension keep whatever
        /// values the record already holds.
        /// </summary>
        public CleanFile(CleanFileList owner, string filepath)
        {
            this.owner = owner;
            Record.FilePath = filepath;
        }

        /// <summary>
        /// Adopts an existing record as it is, such as one filled by IOSCleanFile's copying
        /// constructor.
        /// </summary>
        public CleanFile(CleanFileList owner, IOSCleanFile record)
            : base(record)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Used by CleanFileList.Add. Extension is taken from the full path through UnixPath rather
        /// than from filename, and the time fields are left unset.
        /// </summary>
        public CleanFile(CleanFileList owner, string filename, string path, long size, CleanKind kind)
            : this(owner, path)
        {
            Record.FilePath = path;
            Record.FileName = filename;
            Record.Kind = kind;
            Record.Size = size;
            Record.Extension = UnixPath.GetExtensionWithoutDot(path);
        }

        /// <summary>
        /// Does nothing, since the values live only in the record and there is no device state to
        /// reload.
        /// </summary>
        public void Refresh()
        {
        }

        #region IFileSystemInfoExists members

        public bool Exists
        {
            get { return true; }
        }

        #endregion
        #region IFileSystemObject members

        /// <summary>
        /// Title and Name both return the stored FileName, so they never differ.
        /// </summary>
        public string Title
        {
            get
            {
                return this.Record.FileName;
            }
        }

        public string Name
        {
            get
            {
                return this.Record.FileName;
            }
        }

        public Int64 FileSize
        {
            get
            {
                return this.Record.Size;
            }
        }

        public CleanKind Type
        {
            get
            {
                return Record.Kind;
            }
        }

        #endregion

        #region IFileSystemInfo members

        public string FullName
        {
            get
            {
                return this.Record.FilePath;
            }
        }

        public string Extension
        {
            get
            {
                return Record.Extension;
            }
        }

        #endregion

        #region IFileSystemInfo attributes

        /// <summary>
        /// Reading always gives Normal; assigning throws NotSupportedException.
        /// </summary>
        public System.IO.FileAttributes Attributes
        {
            get
            {
                return System.IO.FileAttributes.Normal;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        #region IFileSystemInfo established

        public bool IsHosted
        {
            get { return true; }
        }

        public FileSystemType FileType
        {
            get { return FileSystemType.File; }
        }

        /// <summary>
        /// PathUtils and Parent are not available for this item; reading either throws
        /// NotSupportedException.
        /// </summary>
        public IPathService PathUtils
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public IDirectoryInfo Parent
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public string LinkTarget
        {
            get { return this.Record.FilePath; }
        }
        #endregion
        
        #region IFileSystemInfoTime members

        /// <summary>
        /// The three time properties pass straight through to the record, so unless they were
        /// copied in they read as DateTime's default.
        /// </summary>
        public DateTime CreationTime
        {
            get
            {
                return Record.CreationTime;
            }
            set
            {
                this.Record.CreationTime = value;
            }
        }

        public DateTime LastWriteTime
        {
            get
            {
                return this.Record.LastWriteTime;
            }
            set
            {
                this.Record.LastWriteTime = value;
            }
        }

        public DateTime LastAccessTime
        {
            get
            {
                return this.Record.LastAccessTime;
            }
            set
            {
                this.Record.LastAccessTime = value;
            }
        }

        #endregion
    }
}
