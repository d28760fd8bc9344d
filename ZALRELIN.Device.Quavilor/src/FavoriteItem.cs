/*
 * Represents one photo placed in a favorite folder, keyed by the pair of photo id and folder id.
 * The ItemRecord holds that key together with the folder id, media id and an order. FavoriteItemId
 * gives the pair value equality and a hash, so lists can find an item by key. Media and Folder are
 * plain references that callers set; they are not filled in here.
 */
using System;

using DORLAVIO.Localization;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    class FavoriteItem : DataItem<FavoriteItem.ItemRecord>, IFavoriteItem
    {

        IMedia media;
        IMediaFolder folder;
        Favorite parent;

        #region Constructors

        public FavoriteItem(Favorite parent, int folderId, int photoId, int order)
        {
            // The key is built as (photoId, folderId), the reverse of this constructor's argument
            // order, to match FavoriteItemId's constructor.
            Record = new ItemRecord()
            {
                id = new FavoriteItemId(photoId, folderId),
                folderid = folderId,
                mediaId = photoId,
                order = order,
            };
            this.parent = parent;
        }

        public FavoriteItem(Favorite parent, int folderId, int photoId)
            :this(parent, folderId, photoId, 0)
        {
        }

        private void Assign(int mediaId)
        {
            Record.mediaId = mediaId;
        }
        #endregion

        #region Nested type: ItemRecord

        public class ItemRecord : DataRecord
        {
            public ItemRecord() { }

            public FavoriteItemId id;
            public int order;
            public int mediaId;
            public int folderid;
        }
        #endregion

        #region FavoriteItemId
        /// <summary>
        /// Two ids are equal only when both photoId and folderId match; Equals and == share that
        /// rule.
        /// </summary>
        public struct FavoriteItemId
        {
            private long photoId;
            private long folderId;
            public FavoriteItemId(long photoId, long folderId)
            {
                this.photoId = photoId;
                this.folderId = folderId;
            }

            public override bool Equals(object other)
            {
                return (other is FavoriteItemId && ((FavoriteItemId)other) == this);
            }

            public static bool operator ==(FavoriteItemId p1, FavoriteItemId p2)
            {
                return (p1.photoId == p2.photoId && p1.folderId == p2.folderId);
            }

            public static bool operator !=(FavoriteItemId p1, FavoriteItemId p2)
            {
                return !(p1 == p2);
            }

            public override int GetHashCode()
            {
                // Mixes both ids and keeps the low 32 bits; for photoId 5 and folderId 1,
                // RotateLeft(1, 8) gives 256, and 5 ^ 256 = 261.
                return (int)(this.photoId ^ RotateLeft(this.folderId, 8));
            }

            public static long RotateLeft(long value, int nBits)
            {
                // nBits is taken modulo 32 first, so a request for 40 bits acts as 8.
                nBits %= 32;
                return (value << nBits | value >> 32 - nBits);
            }
        }
        #endregion
        

        #region Properties
        public FavoriteItemId Id
        {
            get
            {
                return Record.id;
            }
        }

        public int MediaId
        {
            get { return Record.mediaId; }
        }
        #endregion

        #region IObjectIdKeyDataItem

        object IObjectIdKeyDataItem.Id
        {
            // Returns the FavoriteItemId boxed; FavoriteItems.FindById unboxes it back to the
            // struct to compare keys.
            get { return this.Record.id; }
        }

        object IFavoriteItem.FolderId
        {
            get { return this.Record.folderid; }
        }

        public int FolderId
        {
            get
            {
                return Record.folderid;
            }
        }

        object IFavoriteItem.MediaId
        {
            get { return Record.mediaId; }
        }

        /// <summary>
        /// Order is the only record field with a public setter; the key and folder id keep their
        /// constructor values.
        /// </summary>
        public int Order
        {
            get
            {
                return Record.order;
            }
            set
            {
                Record.order = value;
            }
        }


        #endregion

        #region IFavoriteItem Members

        public IMedia Media
        {
            get
            {
                return media;
            }
            set
            {
                media = value;
            }
        }

        public IMediaFolder Folder
        {
            get
            {
                return folder;
            }
            set
            {
                folder = value;
            }
        }
        #endregion

        #region IMobileReadSync Members

        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
        {
            throw new NotImplementedException();
        }
        #endregion

    }
}
