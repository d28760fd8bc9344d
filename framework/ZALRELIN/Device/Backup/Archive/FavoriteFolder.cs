using System.Collections.Generic;
using System.Drawing;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>An album of the library: its photos stay in their folders, the album lists them.</summary>
    internal class FavoriteFolder : ArchiveItem<FavoriteRecord>, IFavoriteFolder
    {
        private readonly FavoriteItems items;

        public FavoriteFolder(ArchiveDevice device, IArchiveStore store, FavoriteRecord record)
            : base(store, record)
        {
            this.Device = device;
            this.items = new FavoriteItems(this);
            foreach (FavoriteItemRecord item in record.Items ?? new List<FavoriteItemRecord>())
            {
                this.items.ListAdd(new FavoriteItem(this, item));
            }
        }

        internal ArchiveDevice Device { get; private set; }

        internal override FavoriteRecord SaveRecord
        {
            get
            {
                this.Record.Items = new List<FavoriteItemRecord>(this.items.GetRecords<FavoriteItemRecord>());
                return this.Record;
            }
        }

        object IObjectIdKeyDataItem.Id
        {
            get { return this.Id; }
        }

        public string Title
        {
            get { return this.Record.Title; }
            set { this.Record.Title = value; }
        }

        public MediaFolderCategory Category
        {
            get { return MediaFolderCategory.Category_Library; }
        }

        public MediaFolderKind Kind
        {
            get { return MediaFolderKind.Normal; }
        }

        /// <summary>An album not yet saved on the phone may be hidden: the photo page saves it under the name it offers, and drops it without a save.</summary>
        public MediaAttributes Attributes
        {
            get { return MediaAttributes.Normal | MediaAttributes.Readable | MediaAttributes.Writeable | MediaAttributes.Renamable | MediaAttributes.CanDelete | (this.ItemState == DataItemState.New || this.Dropped ? MediaAttributes.FolderAttrHideable : MediaAttributes.None); }
        }

        public object DefaultFolderId
        {
            get { return this.Record.DefaultFolderId; }
        }

        public IFavoriteItems Items
        {
            get { return this.items; }
        }

        public FavoriteSubClass SubClass
        {
            get { return this.Record.SubClass; }
        }

        public object CoverMediaId
        {
            get { return this.Record.CoverMediaId; }
            set { this.Record.CoverMediaId = value == null ? (int?)null : int.Parse(value.ToString()); }
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
            this.items.AcceptChanges();
        }

        public override void RejectChanges()
        {
            base.RejectChanges();
            this.items.RejectChanges();
        }
    }
}
