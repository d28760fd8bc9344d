using System.Collections;
using System.Collections.Generic;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>
    /// Copies the photos, each into the album of the same path on the destination; from another
    /// kind of phone, a camera album's into the destination's camera album, another's into the
    /// album of its title.
    /// </summary>
    public class PhotosTransferTask : ContentTransferTask
    {
        private Dictionary<object, IPhotoFolder> folders;

        public PhotosTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferOptions options, SyncCompletedHandler completed, object userState)
            : base(sourceDevice, destDevice, options, completed, userState)
        {
        }

        protected override IMobileReadSync SourceData
        {
            get { return this.SourceDevice.PhotoManager; }
        }

        protected override IMobileReadSync DestData
        {
            get { return this.DestDevice.PhotoManager; }
        }

        protected override IEnumerable GetSourceItems()
        {
            return this.Folders.Keys;
        }

        private Dictionary<object, IPhotoFolder> Folders
        {
            get { return this.folders ?? (this.folders = MapFolders<IPhotoFolder, IPhoto>(this.SourceDevice.PhotoManager.Folders, f => f.Items)); }
        }

        protected override bool TransferItem(object item)
        {
            IPhoto photo = (IPhoto)item;
            IPhotoFolder source = this.Folders[photo];
            IPhotoFolderList albums = this.DestDevice.PhotoManager.Folders;
            string path = this.DestFolderPath(source);
            IPhotoFolder album = (path != source.Path && source.Category == MediaFolderCategory.Camera ? albums.CameraFolder : null) ?? albums.Find(path) ?? albums.Add(path, source.Category);
            return FindSame(album.Items, photo) != null || PutMedia(photo, album.Items.Add(photo.FileName, photo.MediaType, photo.AddedTime, photo.ModifiedTime));
        }
    }
}
