/*
 * Holds the video folders of a manager, and the folders themselves. The list numbers new folders
 * from a running counter and finds them by path or by category with linear scans that return the
 * first match; Add does not check for duplicates, so two folders can share a path. Each
 * VideoFolder owns a VideoList created in its constructor and keeps its id, path, title and
 * category in a VideoFolderRecord. AcceptChanges commits the folder together with its videos.
 */
using System;
using System.Data.SQLite;
using ZALRELIN.Device.Base;
using System.IO;
using ZALRELIN.Device;
using System.Drawing;


namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// 视频文件夹列表
    /// </summary>
    class VideoFolderList : DataItemList<VideoFolder, IVideoFolder>, IVideoFolderList
    {
        /// <summary>
        /// 视频文件夹所有者视频管理器
        /// </summary>
        private VideoManager owner;

        /// <summary>
        /// 视频文件夹列表中最大序号
        /// </summary>
        private long maxId;

        /// <summary>
        /// 初始化视频文件夹列表类的新实例。
        /// </summary>
        /// <param name="owner">VideoManager对象。</param>
        public VideoFolderList(VideoManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// 往视频文件夹列表中添加项。
        /// </summary>
        /// <param name="path">文件路径。</param>
        /// <param name="category">文件夹类别。</param>
        /// <returns>添加的视频文件夹项。</returns>
        public IVideoFolder Add(string path, MediaFolderCategory category)
        {
            // maxId is incremented before use and changes only here, so the first folder gets id
            // 1; nothing in this class resets it, so after a Clear and a reload the ids keep
            // rising, e.g. the first folder of a second load gets 2.
            VideoFolder folder = new VideoFolder(this.owner, ++this.maxId, path, category);
            this.Add(folder);
            return folder;
        }

        /// <summary>
        /// 在视频文件夹列表中查找项。
        /// </summary>
        /// <param name="path">文件路径。</param>
        /// <returns>返回找到的指定路径的视频文件夹。没有找到则返回null。</returns>
        public IVideoFolder Find(string path)
        {
            foreach (IVideoFolder item in this)
            {
                // Paths are compared ignoring case under the current culture, so C:\Videos and
                // c:\videos match; the first match in list order wins.
                if (string.Equals(item.Path, path, StringComparison.CurrentCultureIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 在视频文件夹列表中查找项。
        /// </summary>
        /// <param name="id">视频文件夹类别。</param>
        /// <returns>返回找到的指定类别的视频文件夹。没有找到则返回null。</returns>
        public VideoFolder Find(MediaFolderCategory id)
        {
            foreach (VideoFolder item in this)
            {
                // Compares only the category and returns the first folder of that category or
                // null, typed as the concrete VideoFolder.
                if (item.Category == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取视频文件夹列表中类别为相机的文件夹。
        /// </summary>
        public IVideoFolder CameraFolder
        {
            get { return null; }
        }
    }

    internal partial class VideoFolder : DataItem<VideoFolder.VideoFolderRecord>, IVideoFolder
    {
        /// <summary>
        /// 所属的视频管理器
        /// </summary>
        private VideoManager owner;

        /// <summary>
        /// 视频文件列表
        /// </summary>
        private VideoList list;

        /// <summary>
        /// 初始化 VideoFolder 类的新实例。
        /// </summary>
        /// <param name="owner">VideoManager管理器对象。</param>
        /// <param name="id">视频文件夹唯一标识。</param>
        /// <param name="path">视频文件夹路径。</param>
        /// <param name="category">视频文件夹类别。</param>
        public VideoFolder(VideoManager owner, long id, string path, MediaFolderCategory category)
        {
            this.owner = owner;
            list = new VideoList(this);
            Record.Id = id;
            // Title is taken from the last path segment, e.g. a path ending in Media\Clips gives
            // Clips; a null or empty path leaves Title unset, while Path is still stored as given.
            if (!string.IsNullOrEmpty(path))
            {
                Title = System.IO.Path.GetFileName(path);
            }
            Path = path;
            Category = category;
        }

        /// <summary>
        /// 初始化 VideoFolder 类的新实例。
        /// </summary>
        /// <param name="owner">VideoManager管理器对象。</param>
        /// <param name="record">视频文件夹信息。</param>
        public VideoFolder(VideoManager owner, VideoFolderRecord record)
        {
            this.owner = owner;
            list = new VideoList(this);
            // Takes the given record object as is, so id, path, title and category come only from
            // it, and later property writes change that same object.
            Record = record;
        }

        /// <summary>
        /// 将视频文件夹的改变提交。
        /// </summary>
        public override void AcceptChanges()
        {
            // Commits the folder's own record first, then its video list, so one call settles
            // both.
            base.AcceptChanges();
            list.AcceptChanges();
        }

        /// <summary>
        /// 获取视频文件夹所属的视频管理器对象。
        /// </summary>
        public VideoManager Owner
        {
            get { return owner; }
        }

        IVideoList IVideoFolder.Items
        {
            get { return this.list; }
        }

        public VideoList Items
        {
            get { return list; }
        }

        public object Id
        {
            // Boxes the long record id as object.
            get { return Record.Id; }
        }

        /// <summary>
        /// 异步获取视频文件夹的缩略图。
        /// </summary>
        /// <param name="storage">IFileConsumer对象。</param>
        /// <param name="resolution">缩略图大小。</param>
        /// <param name="completed">缩略图获取完成的回调函数。</param>
        /// <param name="userState">传给回调函数的用户参数。</param>
        /// <returns>异步获取缩略图的任务对象。</returns>
        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return null;
        }

        public MediaFolderCategory Category
        {
            get { return Record.Category; }
            set { Record.Category = value; }
        }

        public MediaFolderKind Kind
        {
            // Fixed values: every folder reports the Normal kind and, below, no attributes.
            get { return MediaFolderKind.Normal; }
        }

        public string Path
        {
            get { return Record.Path; }
            set { Record.Path = value; }
        }

        public string Title
        {
            get { return Record.Title; }
            set { Record.Title = value; }
        }

        public MediaAttributes Attributes
        {
            get { return MediaAttributes.None; }
        }

        #region 子类 VideoFolderRecord
        /// <summary>
        /// Public fields with no validation; the folder's properties read and write them directly,
        /// and the list's Find methods rely on Path and Category here.
        /// </summary>
        internal class VideoFolderRecord : DataRecord
        {
            public long Id;

            public string Path;

            public string Title;

            public MediaFolderCategory Category;
        }
        #endregion
    }
}
