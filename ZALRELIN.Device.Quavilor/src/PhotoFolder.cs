/*
 * Represents one photo folder of a PhotoManager, holding its PhotoList and a record of id, title
 * and category. The folder watches its own list: adding, removing or clearing photos marks an
 * already synced folder as modified. New folders carry NewAdded on top of the given attributes
 * until ResetNewAdded clears it. Assign(IAlbumInfo) turns the folder into a camera folder with no
 * attributes. Thumbnail and save operations throw.
 */
using System;
using System.Drawing;
using System.IO;

using DORLAVIO.Localization;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class PhotoFolder : DataItem<PhotoFolder.FolderRecod>, IPhotoFolder
    {
        #region Constructors

        internal PhotoFolder(PhotoManager owner, int id, string title, MediaFolderCategory category, MediaAttributes attributes)
        {
            this.owner = owner;
            this.photos = new PhotoList(this);
            // Subscribes before any photo is added, so every later list change reaches
            // photos_ItemChanged.
            this.photos.ItemChanged += new DataItemChangeEventHandler(photos_ItemChanged);
            Record.From(id, title, category);
            // Keeps the attributes passed in and marks the folder as newly added.
            this.attributes = attributes | MediaAttributes.NewAdded;
        }

        private void photos_ItemChanged(object sender, DataItemChangeEventArgs e)
        {
            switch (e.Action)
            {
                case DataItemAction.Added:
                case DataItemAction.Removed:
                case DataItemAction.Cleared:
                    // Only a Synced folder is marked modified; in any other state the change is
                    // ignored here, and other actions never mark it.
                    if (this.ItemState == DataItemState.Synced)
                    {
                        this.SetModified();
                    }
                    break;
            }
        }

        /// <summary>
        /// 假文件夹时，重用现存ID，并设置属性。
        /// </summary>
        /// <param name="albumInfo"></param>
        internal void Assign(IAlbumInfo albumInfo)
        {
            Record.id = albumInfo.Id;
            Record.title = albumInfo.Title;
            // Also forces the category to Camera and drops every attribute, including NewAdded and
            // Renamable.
            this.Record.category = MediaFolderCategory.Camera;
            this.attributes = MediaAttributes.None;
        }

        internal void Assign(int id)
        {
            // Changes only the id; title, category and attributes stay as they are.
            Record.id = id;
        }

        internal void ResetNewAdded()
        {
            // Clears the NewAdded bit and keeps the rest, such as Renamable.
            this.attributes &= ~MediaAttributes.NewAdded;
        }
        #endregion

        #region Fields

        private PhotoList photos;
        private PhotoManager owner;
        private MediaAttributes attributes = MediaAttributes.None;
        /// <summary>
        /// The path the folder was added with; set by PhotoFolderList.Add.
        /// </summary>
        internal string path = "";
        #endregion

        #region Properties

        public PhotoManager PhotoManager { get { return owner; } }

        public MediaFolderCategory Category { get { return Record.category; } }

        /// <summary>
        /// Always Memory, whatever the category.
        /// </summary>
        public MediaFolderKind Kind { get { return MediaFolderKind.Memory; } }

        public MediaAttributes Attributes { get { return attributes; } }

        public PhotoList Items
        {
            get
            {
                return this.photos;
            }
        }

        IPhotoList IPhotoFolder.Items
        {
            get
            {
                return this.photos;
            }
        }
        #endregion

        #region IObjectIdKeyDataItem

        object IObjectIdKeyDataItem.Id
        {
            get { return Record.id; }
        }
        #endregion

        #region IPhotoFolder
        public int Id
        {
            get { return Record.id; }
        }

        public string Title
        {
            get { return Record.title; }
            set
            {
                // Writes only when the new title differs by ordinal comparison, so setting the
                // same title leaves the record untouched.
                if (this.Title != value)
                {
                    Record.title = value;
                }
            }
        }

        public string Path
        {
            // For a folder from PhotoFolderList.Add, Title starts as the last segment of this
            // path, for example "Camera" for ".../Photo/Camera", and can be renamed without
            // changing Path.
            get { return path; }
        }
        #endregion

        #region IMobileReadSync Members


        public event SyncItemCompletedHandler SyncItem
        {
            // Handlers are accepted and discarded, so subscribers are never called.
            add
            {

            }
            remove
            {

            }
        }

        #endregion

        #region IThumbnailMedia 成员

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public IAsyncTask SetThumbnail(IFileProvider provider, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IDataItem 成员

        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Private classes and structs

        public class FolderRecod : DataRecord
        {
            public FolderRecod() { }

            public int id;
            public string title;
            public MediaFolderCategory category;

            /// <summary>
            /// Sets all three fields at once; the constructor uses it to fill a fresh record.
            /// </summary>
            public void From(int id, string title, MediaFolderCategory category)
            {
                this.id = id;
                this.title = title;
                this.category = category;
            }
        }
        #endregion
    }
}
