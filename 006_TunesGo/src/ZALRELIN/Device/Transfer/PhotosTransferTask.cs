using System.Collections;
using System.Collections.Generic;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>Copies the photos, each into the album of the same path on the destination.</summary>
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
            IPhotoFolder album = this.DestDevice.PhotoManager.Folders.Find(source.Path) ?? this.DestDevice.PhotoManager.Folders.Add(source.Path, source.Category);
            return FindSame(album.Items, photo) != null || PutMedia(photo, album.Items.Add(photo.FileName, photo.MediaType, photo.AddedTime, photo.ModifiedTime));
        }
    }
}
