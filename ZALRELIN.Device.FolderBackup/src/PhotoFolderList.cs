/*
 * The PhotoManager's photo folders. It creates folders with sequential ids, finds them by path or
 * category, and makes a Camera folder on demand when none exists. Its maxId is internal so the
 * manager's loader can continue numbering after loaded folders.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
    class PhotoFolderList : DataItemList<PhotoFolder, IPhotoFolder>, IPhotoFolderList
    {
        PhotoManager owner;
        public PhotoFolderList(PhotoManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Separators are normalized before the folder is built, and the id is pre-incremented from
        /// maxId. After a load of two folders (ids 0 and 1, maxId 2), the next Add gets id 3.
        /// </summary>
        public IPhotoFolder Add(string path, MediaFolderCategory category)
        {
            path = Util.PathRepaceDirectorySeperatorChars(path);
            PhotoFolder item = new PhotoFolder(owner, ++maxId, path, category);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Compares paths ignoring case under the current culture; the argument is used as given,
        /// without the separator normalization that Add applies.
        /// </summary>
        public IPhotoFolder Find(string path)
        {
            foreach (IPhotoFolder item in this)
            {
                if (string.Equals(item.Path, path, StringComparison.CurrentCultureIgnoreCase))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// This getter changes the list: if no folder has the Camera category, it builds one at the
        /// card root's DCIM/Camera, adds it without going through Add, and accepts it, so later
        /// reads return that same folder.
        /// </summary>
        public PhotoFolder CameraFolder
        {
            get 
            {
                foreach (PhotoFolder item in this)
                {
                    if (item.Category == MediaFolderCategory.Camera)
                        return item;
                }
                PhotoFolder camera = new PhotoFolder(owner, ++maxId, Util.PathCombile(owner.Device.StorageInfos.Card.RootPath, "DCIM/Camera"), MediaFolderCategory.Camera);
                this.ListAdd(camera);
                camera.AcceptChanges();
                return camera;
            }
        }

        IPhotoFolder IPhotoFolderList.CameraFolder
        {
            get { return this.CameraFolder; }
        }

        /// <summary>
        /// Returns the first folder with that category, or null; unlike CameraFolder it never
        /// creates one.
        /// </summary>
        public PhotoFolder Find(MediaFolderCategory id)
        {
            foreach (PhotoFolder item in this)
            {
                if (item.Category == id)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Holds the last folder id used; PhotoManager.OnLoad sets it to the number of folders it
        /// loaded.
        /// </summary>
        internal long maxId;
    }
}
