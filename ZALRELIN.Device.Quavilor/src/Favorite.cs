/*
 * Represents a photo-album favorite folder whose state sits in an ItemRecord holding an id, a
 * default folder id and a title. One constructor copies an album's id and title and leaves no
 * attributes. The other takes a user-chosen name, marks the favorite editable and new, and leaves
 * the id at zero until Assign(int) sets it. Both constructors create a FavoriteItems tied to this
 * favorite and keep the owning FavoriteFolders as Parent.
 */
using System;
using System.Drawing;

using DORLAVIO.Localization;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    /// <summary>
    /// User or album favorite holding its own item list; its category reads as Playlists.
    /// </summary>
    internal class Favorite : DataItem<Favorite.ItemRecord>, IFavoriteFolder
    {
        #region Constructors

        public Favorite(FavoriteFolders parent, int defaultFolderId, IAlbumInfo albumInfo)
        {
            // Record is replaced by Assign's fields, but defaultFolderId is set after it and items
            // before parent.
            Assign(albumInfo);
            // Assign(IAlbumInfo) does not touch defaultfolderid, so the caller's value survives
            // here rather than any value from the album.
            Record.defaultfolderid = defaultFolderId;
            items = new FavoriteItems(this);
            this.parent = parent;
        }

        public Favorite(FavoriteFolders parent, int defaultFolderId, string name)
        {
            // Created by name, so the user may delete, rename and remove it and it starts
            // NewAdded.
            this.attrs |= MediaAttributes.CanDelete | MediaAttributes.Removable | MediaAttributes.Renamable | MediaAttributes.NewAdded;
            // id is not set here and stays 0 until Assign(int) runs.
            this.Record = new ItemRecord()
            {
                defaultfolderid = defaultFolderId,
                title = name
            };
            items = new FavoriteItems(this);
            this.parent = parent;
        }

        /// <summary>
        /// Overwrites attrs rather than masking it. Calling this on a favorite created by name
        /// drops its CanDelete, Removable, Renamable and NewAdded flags, leaving None.
        /// </summary>
        internal void Assign(IAlbumInfo albumInfo)
        {
            // Album-backed favorites get no attributes, so they cannot be renamed or deleted.
            this.attrs = MediaAttributes.None;
            this.Record.id = albumInfo.Id;
            this.Record.title = albumInfo.Title;
        }

        /// <summary>
        /// Changes only the id; title, default folder and attributes are kept.
        /// </summary>
        internal void Assign(int id)
        {
            Record.id = id;
        }

        internal void ResetNewAdded()
        {
            // Clears just the NewAdded bit. For example, CanDelete|Removable|Renamable|NewAdded
            // becomes CanDelete|Removable|Renamable.
            this.attrs &= ~MediaAttributes.NewAdded;
        }
        #endregion

        #region Fields

        private FavoriteFolders parent;
        private FavoriteItems items;

        /// <summary>
        /// Starts at None; only the name-based constructor ORs flags into it.
        /// </summary>
        private MediaAttributes attrs = MediaAttributes.None;
        #endregion

        #region Properties
        /// <summary>
        /// Public fields are read and written directly by the properties below, so each property
        /// always reflects the current record.
        /// </summary>
        public class ItemRecord : DataRecord
        {
            public ItemRecord() { }

            public int id;
            public int defaultfolderid;
            public string title;
        }
        #endregion

        #region IObjectIdKeyDataItem

        /// <summary>
        /// Returns the same id as Id, boxed as an object for key lookups.
        /// </summary>
        object IObjectIdKeyDataItem.Id
        {
            get { return this.Record.id; }
        }
        #endregion

        #region IFavoriteFolder Members

        public int Id
        {
            get
            {
                return this.Record.id;
            }
        }

        /// <summary>
        /// Gives the same value as the typed DefaultFolderId, boxed for the interface.
        /// </summary>
        object IFavoriteFolder.DefaultFolderId
        {
            get { return Record.defaultfolderid; }
        }

        public int DefaultFolderId
        {
            get { return Record.defaultfolderid; }
        }

        public string Title
        {
            get
            {
                return Record.title;
            }

            set
            {
                // Writes straight into the record without consulting Attributes.
                Record.title = value;
            }
        }

        /// <summary>
        /// Reports Playlists regardless of sub class, which is always PhotoAlbum.
        /// </summary>
        public MediaFolderCategory Category { get { return MediaFolderCategory.Playlists; } }

        public MediaFolderKind Kind { get { return MediaFolderKind.Memory; } }

        /// <summary>
        /// Both Items views return the single FavoriteItems created in the constructor.
        /// </summary>
        IFavoriteItems IFavoriteFolder.Items
        {
            get { return this.items; }
        }

        public FavoriteItems Items
        {
            get { return this.items; }
        }

        public MediaAttributes Attributes { get { return attrs; } }

        #endregion

        /// <summary>
        /// Set once at construction and never reassigned.
        /// </summary>
        public FavoriteFolders Parent
        {
            get { return parent; }
        }

        #region IMobileReadSync Members

        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IThumbnailMedia 成员

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The thumbnail can't be replaced on this folder, so every call throws
        /// NotSupportedException.
        /// </summary>
        public IAsyncTask SetThumbnail(IFileProvider provider, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IFavoriteFolder 成员


        public FavoriteSubClass SubClass
        {
            get { return FavoriteSubClass.PhotoAlbum; }
        }

        #endregion

        #region IPhotoAlbum

        public object CoverMediaId
        {
            // Reading or writing the cover throws.
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        #endregion
    }
}
