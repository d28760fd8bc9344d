/*
 * Holds the items of one Favorite and creates each new FavoriteItem with that Favorite as its
 * parent. Lookup by key compares FavoriteItemId values field by field.
 */
using System;

using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    class FavoriteItems : DataItemList<FavoriteItem, IFavoriteItem>, IFavoriteItems
    {
        #region Constructors

        internal FavoriteItems(Favorite owner)
        {
            this.owner = owner;
        }
        #endregion

        #region Fields

        Favorite owner;
        #endregion

        #region IFavoriteItems Members

        IFavoriteItem IFavoriteItems.Add(object folderId, object photoId)
        {
            // Both arguments must be boxed ints, or the unboxing casts throw InvalidCastException.
            return Add((int)folderId, (int)photoId);
        }

        public IFavoriteItem Add(int folderId, int photoId)
        {
            IFavoriteItem item = new FavoriteItem(owner, folderId, photoId);
            this.Add(item);
            return item;
        }

        IFavoriteItem IFavoriteItems.FindById(object id)
        {
            return FindById((FavoriteItem.FavoriteItemId)id);
        }

        public IFavoriteItem FindById(FavoriteItem.FavoriteItemId id)
        {
            foreach (IFavoriteItem item in this)
            {
                // Reads the key through IObjectIdKeyDataItem.Id and unboxes it; returns the first
                // item whose photo id and folder id both match, else null.
                if ((FavoriteItem.FavoriteItemId)((IObjectIdKeyDataItem)item).Id == id)
                {
                    return item;
                }
            }

            return null;
        }

        public bool RemoveById(object id)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
