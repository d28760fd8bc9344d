/*
 * Wraps a FavoriteFolderRecord as a live favorites folder belonging to a PhotoManager, and exposes
 * the record's fields as object-typed properties. Each folder owns a FavoriteItemList of its
 * entries. The file manager comes from the owner's device, and accepting the folder also accepts
 * its entries.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
   class FavoriteFolder : BaseFolder<FavoriteFolderRecord>, IFavoriteFolder
    {
        PhotoManager owner;
        FavoriteItemList items;

        /// <summary>
        /// The item list is built before any record is assigned, so Items is non-null even for a
        /// folder made from the owner alone.
        /// </summary>
        public FavoriteFolder(PhotoManager owner)
        {
            this.owner = owner;
            this.items = new FavoriteItemList(this);
        }

       /// <summary>
       /// Chains to the owner-only constructor so the item list exists, then swaps in the supplied
       /// record.
       /// </summary>
       public FavoriteFolder(PhotoManager owner, FavoriteFolderRecord record)
           :this(owner)
       {
           this.Record = record;
       }

        public IAsyncTask GetThumbnail(IFileConsumer storage, System.Drawing.Size resolution, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider provider, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

       protected override FileManager FileManager
       {
           get { return owner.Device.FileManager; }
       }

       /// <summary>
       /// Accepting only the folder would leave its entries pending, so the item list is accepted
       /// straight after the folder's own state.
       /// </summary>
       public override void AcceptChanges()
       {
           base.AcceptChanges();
           this.items.AcceptChanges();
       }

        /// <summary>
        /// The setters unbox with (long), so only a boxed long is accepted; a boxed int such as 5
        /// throws InvalidCastException instead of converting.
        /// </summary>
        public object Id { get { return this.Record.Id; } set { this.Record.Id = (long)value; } }

        public object DefaultFolderId { get { return this.Record.DefaultFolderId; } set { this.Record.DefaultFolderId = (long)value; } }

        public FavoriteItemList Items { get { return items; } }

        IFavoriteItems IFavoriteFolder.Items { get { return items; } }

        public FavoriteSubClass SubClass { get { return Record.SubClass; } set { Record.SubClass = value; } }   
        public object CoverMediaId { get { return Record.CoverMediaId; } set { Record.CoverMediaId = (long)value; } }
    }
}
