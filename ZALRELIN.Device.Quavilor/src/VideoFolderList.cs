using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    /// <summary>
    /// The folders of one VideoManager. Ids come from a counter shared by Add and CameraFolder, so
    /// they do not repeat within this list.
    /// </summary>
    internal class VideoFolderList : DataItemList<VideoFolder, IVideoFolder>, IVideoFolderList
    {
        private VideoManager owner;
        private long maxId;

        public VideoFolderList(VideoManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Backslashes are turned into forward slashes before the folder is built, so "C:\v" is
        /// passed on as "C:/v".
        /// </summary>
        public VideoFolder Add(string path, MediaFolderCategory category)
        {
            path = Util.PathRepaceDirectorySeperatorChars(path);
            var folder = new VideoFolder(owner, ++this.maxId, path, category);
            this.Add(folder);
            return folder;
        }

        /// <summary>
        /// Returns the first folder whose Path matches, ignoring case under the current culture.
        /// The argument itself is not normalized, so a backslash path can miss a folder added with
        /// the same path.
        /// </summary>
        public IVideoFolder Find(string path)
        {
            foreach (VideoFolder folder in this)
            {
                if (string.Equals(folder.Path, path, StringComparison.CurrentCultureIgnoreCase))
                {
                    return folder;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first folder in the camera category. If there is none, it creates a DCIM
        /// folder under the card root with the next id, adds it through ListAdd and calls
        /// AcceptChanges on it.
        /// </summary>
        public VideoFolder CameraFolder
        {
            get
            {
                foreach (VideoFolder folder in this)
                {
                    if (folder.Category == MediaFolderCategory.CameraFolder)
                    {
                        return folder;
                    }
                }
                VideoFolder cameraFolder = new VideoFolder(owner, ++maxId,
                                    Util.PathCombile(owner.Device.StorageInfos.Card.RootPath, "DCIM"),
                                    MediaFolderCategory.CameraFolder);
                base.ListAdd(cameraFolder);
                cameraFolder.AcceptChanges();
                return cameraFolder;

            }
        }

        IVideoFolder IVideoFolderList.CameraFolder
        {
            get
            {
                return this.CameraFolder;
            }
        }

        /// <summary>
        /// First folder in the given category, or null.
        /// </summary>
        public VideoFolder Find(MediaFolderCategory id)
        {
            foreach (VideoFolder folder in this)
            {
                if (folder.Category == id)
                {
                    return folder;
                }
            }
            return null;
        }

        IVideoFolder IVideoFolderList.Add(string path, MediaFolderCategory category)
        {
            return this.Add(path, category);
        }
    }
}
