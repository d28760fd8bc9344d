/*
 * Keeps the video folders of a VideoManager. Folders come either from the manager's load, through
 * ListAdd, or from Add, which normalizes the path and numbers the folder from maxId. Lookups scan
 * the list by path or by category. CameraFolder creates a camera folder under the card root on
 * first request when none exists.
 */
using System;
using System.IO;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    internal class VideoFolderList : DataItemList<VideoFolder, IVideoFolder>, IVideoFolderList
    {
        VideoManager owner;
        /// <summary>
        /// Internal so VideoManager.OnLoad can set it to the number of folders it loaded.
        /// </summary>
        internal long maxId = 0;

        public VideoFolderList(VideoManager owner)
        {
            this.owner = owner;
        }

        public IVideoFolder Add(string path, MediaFolderCategory category)
        {
            path = Util.PathRepaceDirectorySeperatorChars(path);
            // Ids come from this list's own counter, which the load raises past the ids it gives.
            VideoFolder folder = new VideoFolder(owner, ++maxId, path, category);
            this.Add(folder);
            return folder;
        }

        public IVideoFolder Find(string path)
        {
            foreach (IVideoFolder folder in this)
            {
                // Paths are compared ignoring case under the current culture. The argument is not
                // normalized, so a path written with backslashes will not match a stored one.
                if (string.Equals(folder.Path, path, StringComparison.CurrentCultureIgnoreCase))
                    return folder;
            }
            return null;
        }

        public VideoFolder CameraFolder
        {
            get
            {
                // The first folder with the Camera category wins; any later ones are never
                // returned here.
                foreach (VideoFolder folder in this)
                {
                    if (folder.Category == MediaFolderCategory.Camera)
                        return folder;
                }
                //  new folder and add to list
                VideoFolder cameraFolder = new VideoFolder(owner, ++maxId, Util.PathCombile(owner.Device.StorageInfos.Card.RootPath, "DCIM"),
                    MediaFolderCategory.Camera);
                // Example: with the card root "Card", the new folder gets the path "Card/DCIM". It
                // is added through ListAdd and accepted at once. Later reads return this same
                // folder, because it now matches the loop above.
                this.ListAdd(cameraFolder);
                cameraFolder.AcceptChanges();
                return cameraFolder;
            }
        }

        IVideoFolder IVideoFolderList.CameraFolder
        {
            get { return this.CameraFolder; }
        }

        /// <summary>
        /// Returns the first folder of the given category, or null; unlike CameraFolder, it never
        /// creates one.
        /// </summary>
        public VideoFolder Find(MediaFolderCategory id)
        {
            foreach (VideoFolder folder in this)
            {
                if (folder.Category == id)
                    return folder;
            }
            return null;
        }
    }
}
