/*
 * Represents one video file on the device as an item backed by a VideoRecord whose fields are
 * filled from the file path and the local file system when the item is created. Most properties
 * read or write that record directly, so a Video reflects the file as it was at construction and
 * does not refresh itself. Get streams the file at Path into a consumer through a started async
 * task, and Open gives a read-only stream to the same path. Saving, uploading and the thumbnail
 * operations throw NotSupportedException.
 */
using System;
using System.Data.SQLite;
using ZALRELIN.Device.Base;
using System.IO;
using System.Drawing;
using ZALRELIN.Device;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// 表示单个视频文件
    /// </summary>
    internal class Video : DataItem<Video.VideoRecord>, IVideo
    {
        /// <summary>
        /// 视频图片文件所属的文件夹对象。
        /// </summary>
        private VideoFolder folder;

        /// <summary>
        /// 视频文件属性
        /// </summary>
        private MediaAttributes attrs;

        /// <summary>
        /// 初始化Video类的新实例。
        /// </summary>
        /// <param name="folder">VideoFolder对象。</param>
        /// <param name="id">视频文件Id。</param>
        /// <param name="path">视频文件路径。</param>
        public Video(VideoFolder folder, int id, string path)
        {
            this.folder = folder;
            // Building the record reads the file's size and timestamps at once, so path must name
            // an existing file; a missing file makes FileInfo.Length throw FileNotFoundException
            // and the Video is never created. The int id is widened to long in the record.
            this.Record = new VideoRecord(path, id);
        }

        /// <summary>
        /// 将对该媒体数据项的更改保存到文件系统。
        /// </summary>
        /// <param name="callback">完成保存时候调用的委托方法。</param>
        /// <param name="userState">传递到回调委托的用户对象。</param>
        /// <returns>保存媒体对象的异步任务。</returns>
        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask Put(IFileProvider stream, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 从手机中获取视频文件保存到物理存储中。
        /// </summary>
        /// <param name="storage">远程管理器存储对象</param>
        /// <param name="completed">保存完成时候调用的委托方法。</param>
        /// <param name="userState">传递到回调委托的用户对象。</param>
        /// <returns>保存视频项的异步任务。</returns>
        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            // Wraps the file at Path in a FileProvider and hands it to the helper copy; the task
            // is started here, so the caller receives a running task rather than one it must
            // start.
            AsyncTask task = IFileProviderHelper.CopyToAsync(new FileProvider(this.Path), storage, completed, userState);
            task.Start();
            return task;
        }

        public Stream Open(FileStreamAccess access, FileOptions options)
        {
            // Both arguments are ignored: the file is always opened for reading only, sharing read
            // access, so other readers may open it while writers are refused. A missing file
            // throws from File.Open.
            return System.IO.File.Open(this.Path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public Size Resolution
        {
            get { return Record.Resolution; }
        }

        public double Duration
        {
            get { return Record.duration; }
        }

        public string MimeType
        {
            get { return Record.mimeType; }
        }

        public string Artist
        {
            get
            {
                return Record.artist;
            }
            set
            {
                Record.artist = value;
            }
        }

        public string Album
        {
            get
            {
                return Record.album;
            }
            set
            {
                Record.album = value;
            }
        }

        public string Genre
        {
            get
            {
                return Record.genre;
            }
            set
            {
                Record.genre = value;
            }
        }

        public int Year
        {
            get
            {
                return Record.year;
            }
            set
            {
                Record.year = value;
            }
        }

        public string Title
        {
            get { return Record.title; }
            set { Record.title = value; }
        }

        public string FileName
        {
            get { return Record.filename; }
        }

        public string Path
        {
            get
            {
                return Record.path;
            }
            set
            {
                // Only the stored path changes; FileName, Extension and Title keep the values
                // derived from the original path, while Get and Open use the new one.
                Record.path = value;
            }

        }

        public string Extension
        {
            get { return Record.extension; }
        }

        public long Size
        {
            get { return Record.fileSize; }
        }

        public DateTime AddedTime
        {
            get { return Record.addedTime; }
        }

        public DateTime ModifiedTime
        {
            get { return Record.modifiedTime; }
        }

        public StoreMedium StoreMedium
        {
            get { return Record.storeMedium; }
        }

        public MediaType MediaType
        {
            get { return Record.type; }
        }

        public MediaAttributes Attributes
        {
            get { return this.attrs; }
        }

        public MediaCategoryType Category
        {
            get { return Record.category; }
        }

        public long Id
        {
            get { return Record.id; }
        }

        /// <summary>
        /// The explicit interface form returns the same long id, boxed as object.
        /// </summary>
        object IObjectIdKeyDataItem.Id
        {
            get { return Record.id; }
        }

        public MusicManager MusicManager
        {
            get { return parent.MusicManager; }
        }

        private MusicList parent;

        public MusicList Parent
        {
            get { return parent; }
            internal set { parent = value; }
        }

        #region 子类 VideoRecord
        internal class VideoRecord : DataRecord
        {
            /// <summary>
            /// Left as an empty Size of zero by zero by both constructors.
            /// </summary>
            public Size Resolution = new Size();

            public long id;

            public string title;

            public string filename;

            /// <summary>
            /// 扩展名
            /// </summary>
            public string extension;

            public string path;

            public double duration;

            /// <summary>
            /// Starts as an empty string rather than null, and neither constructor here sets it.
            /// </summary>
            public string mimeType = string.Empty;

            public long fileSize;

            public DateTime addedTime;

            public DateTime modifiedTime;

            public StoreMedium storeMedium = StoreMedium.Device;

            /// <summary>
            /// The path constructor sets this to MediaType.Video.
            /// </summary>
            public MediaType type = MediaType.Music;

            public MediaCategoryType category = MediaCategoryType.General;

            public string album;

            public string artist;

            public string genre;

            public int year;

            public VideoRecord()
            {
            }

            public VideoRecord(string path, long id)
            {
                this.id = id;
                this.type = MediaType.Video;
                // For a path ending in clip.MP4 this gives title clip, filename clip.MP4 and, once
                // the leading dot is trimmed, extension MP4 with its case kept; a name without an
                // extension yields an empty extension.
                this.title = System.IO.Path.GetFileNameWithoutExtension(path);
                this.path = path;
                this.filename = System.IO.Path.GetFileName(path);
                this.extension = System.IO.Path.GetExtension(path).TrimStart(new char[] { '.' });

                FileInfo info = new FileInfo(path);

                // Length throws for a missing file; CreationTime serves as the added time and
                // LastWriteTime as the modified time, both in local time.
                this.fileSize = info.Length;
                this.addedTime = info.CreationTime;
                this.modifiedTime = info.LastWriteTime;
            }
        }
        #endregion
    }
}
