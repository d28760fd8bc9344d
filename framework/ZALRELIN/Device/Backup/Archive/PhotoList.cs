using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The photos of an album, kept in Photos.xml.</summary>
    internal class PhotoList : MediaList<Photo, IPhoto>, IPhotoList
    {
        public PhotoList(ArchiveDevice device, MediaFolder folder)
            : base(device, "Photos.xml", folder)
        {
        }

        public IPhoto Add(string destFileName)
        {
            return this.AddFile(destFileName, null, MediaType.Photo, MediaCategoryType.Photo);
        }

        public IPhoto Add(string destFileName, MediaType mediaType, DateTime createTime, DateTime modifiedTime)
        {
            Photo photo = this.AddFile(destFileName, null, mediaType, MediaCategoryType.Photo);
            photo.Record.AddedTime = createTime;
            photo.Record.ModifiedTime = modifiedTime;
            return photo;
        }

        /// <summary>The file goes with the photo, and the photo out of the albums.</summary>
        protected override void OnRemoved(MediaRecord record)
        {
            base.OnRemoved(record);
            ((PhotoManager)this.Device.PhotoManager).RemoveFromAlbums(record.Id);
        }

        protected override Photo CreateItem(MediaRecord record)
        {
            return new Photo(this.Device, this, record);
        }
    }
}
