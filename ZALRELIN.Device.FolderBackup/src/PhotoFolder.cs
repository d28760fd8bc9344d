/*
 * A photo folder that holds its id, path and category in a PhotoFolderRecord and its photos in a
 * PhotoList. Its owning PhotoManager supplies the file manager and the shared photo-id counter
 * that PhotoList uses.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
    class PhotoFolder : MediaFolder<PhotoFolderRecord>, IPhotoFolder
    {
        PhotoManager owner;
        PhotoList list;

        /// <summary>
        /// The path and category go to the base; the list is created with this folder so that each
        /// photo added to it can reach Owner.
        /// </summary>
        public PhotoFolder(PhotoManager owner, long id, string path, MediaFolderCategory category)
            : base(path, category)
        {
            this.owner = owner;
            this.list = new PhotoList(this);
            this.Record.Id = id;
        }

        /// <summary>
        /// Accepting the folder also accepts every change in its photo list, in that order.
        /// </summary>
        public override void AcceptChanges()
        {
            base.AcceptChanges();
            this.list.AcceptChanges();
        }

        /// <summary>
        /// PhotoList uses this to take photo ids from the manager's maxId, and Photo uses it to
        /// reach the device's FileManager.
        /// </summary>
        public PhotoManager Owner { get { return owner; } }
        protected override FileManager FileManager
        {
            get { return owner.Device.FileManager; }
        }


        IPhotoList IPhotoFolder.Items
        {
            get { return this.list; }
        }
        public PhotoList Items { get { return this.list; } }

        public object Id { get { return this.Record.Id; } }


        public IAsyncTask GetThumbnail(IFileConsumer storage, System.Drawing.Size resolution, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider provider, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }
    }
}
