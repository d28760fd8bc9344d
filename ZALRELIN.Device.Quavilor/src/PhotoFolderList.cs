/*
 * Keeps a PhotoManager's folders and creates each new one with the next id from a private counter.
 * Each new folder is named after the last segment of its path and marked renamable. Lookups by
 * category or by path scan the list in order and return the first match or null.
 */
using System.IO;

using DORLAVIO.Localization;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class PhotoFolderList : DataItemList<PhotoFolder, IPhotoFolder>, IPhotoFolderList
    {
        private PhotoManager photoManager;
        private int maxid;

        internal PhotoFolderList(PhotoManager owner)
        {
            this.photoManager = owner;

        }

        public PhotoFolder Add(string path, MediaFolderCategory category)
        {
            // maxid is only ever incremented, so ids keep rising across reloads: the first two
            // folders get 1 and 2, and after ListClear the next gets 3.
            PhotoFolder folder = new PhotoFolder(this.photoManager, ++maxid, Path.GetFileName(path), category, MediaAttributes.Renamable);
            folder.path = path;
            Add(folder);
            return folder;
        }

        IPhotoFolder IPhotoFolderList.Add(string path, MediaFolderCategory category)
        {
            return Add(path, category);
        }

        public PhotoFolder CameraFolder
        {
            get
            {
                foreach (PhotoFolder folder in this)
                {
                    // When several folders have the Camera category, the first in list order wins;
                    // LoadPhoto adds subfolders before their parent.
                    if (folder.Category == MediaFolderCategory.Camera)
                    {
                        return folder;
                    }
                }

                return null;
            }
        }

        IPhotoFolder IPhotoFolderList.CameraFolder
        {
            get
            {
                return CameraFolder;
            }
        }

        public PhotoFolder LibraryFolder
        {
            get
            {
                foreach (PhotoFolder folder in this)
                {
                    if (folder.Category == MediaFolderCategory.Library)
                    {
                        return folder;
                    }
                }

                return null;
            }
        }



        public PhotoFolder Find(string path)
        {
            foreach (PhotoFolder folder in this)
            {
                // Ignores case, so "/backup/Photo" finds a folder added as "/Backup/photo".
                if (string.Compare(folder.Path, path, true) == 0)
                {
                    return folder;
                }
            }

            return null;
        }

        IPhotoFolder IPhotoFolderList.Find(string path)
        {
            return Find(path);
        }
    }
}
