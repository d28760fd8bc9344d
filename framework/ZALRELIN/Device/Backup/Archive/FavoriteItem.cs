namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A photo of an album; it is saved with its album.</summary>
    internal class FavoriteItem : DataItem<FavoriteItemRecord>, IFavoriteItem
    {
        private readonly FavoriteFolder album;
        private IMediaFolder folder;

        public FavoriteItem(FavoriteFolder album, FavoriteItemRecord record)
            : base(record)
        {
            this.album = album;
        }

        public object Id
        {
            get { return this.Record.Id; }
        }

        public object FolderId
        {
            get { return this.Record.FolderId; }
        }

        public object MediaId
        {
            get { return this.Record.MediaId; }
        }

        /// <summary>
        /// The folder of the photo: the one set, else the device's folder holding the photo (an album
        /// lists a photo of the phone by its id, whichever folder holds it), else the folder of FolderId.
        /// </summary>
        public IMediaFolder Folder
        {
            get
            {
                if (this.folder != null)
                {
                    return this.folder;
                }
                PhotoFolderList folders = (PhotoFolderList)this.album.Device.PhotoManager.Folders;
                foreach (IPhotoFolder photoFolder in folders)
                {
                    if (photoFolder.Items.Find(this.Record.MediaId) != null)
                    {
                        return photoFolder;
                    }
                }
                return folders.FindItem(this.Record.FolderId);
            }
            set { this.folder = value; }
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed = null, object userState = null)
        {
            return this.album.Save(completed, userState);
        }
    }
}
