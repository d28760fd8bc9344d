// Stand-in for the iPhone photo library: the photos of an album.
using System;

namespace ZALRELIN.Device.IOS
{
    public class PhotoList : DataItemList<iOSPhoto, IPhoto>, IPhotoList
    {
        public PhotoList(PhotoFolder folder)
        {
            this.Folder = folder;
        }

        public PhotoFolder Folder { get; private set; }

        public IPhoto Find(object id)
        {
            foreach (iOSPhoto photo in this)
            {
                if (Equals(photo.Id, id))
                {
                    return photo;
                }
            }
            return null;
        }

        /// <summary>Photos reach the camera roll only by the camera (or a sync): an album is not added to file by file.</summary>
        public IPhoto Add(string destFileName)
        {
            throw new NotSupportedException();
        }

        public IPhoto Add(string destFileName, MediaType mediaType, DateTime createTime, DateTime modifiedTime)
        {
            throw new NotSupportedException();
        }
    }
}
