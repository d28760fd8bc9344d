// Stand-in for the iPhone photo library: its albums; the camera roll is the first.
using System;

namespace ZALRELIN.Device.IOS
{
    public class PhotoFolderList : DataItemList<PhotoFolder, IPhotoFolder>, IPhotoFolderList
    {
        public PhotoFolder CameraFolder
        {
            get
            {
                foreach (PhotoFolder folder in this)
                {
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
            get { return this.CameraFolder; }
        }

        public IPhotoFolder Find(string path)
        {
            foreach (PhotoFolder folder in this)
            {
                if (folder.Path == path)
                {
                    return folder;
                }
            }
            return null;
        }

        /// <summary>Albums are made on the phone.</summary>
        public IPhotoFolder Add(string path, MediaFolderCategory category)
        {
            throw new NotSupportedException();
        }
    }
}
