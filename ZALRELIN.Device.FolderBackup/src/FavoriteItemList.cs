/*
 * The entries of one FavoriteFolder. It adds entries with ids from a per-list counter, looks them
 * up by id and removes them by id. Every entry it creates points back to the same folder.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
  class FavoriteItemList : DataItemList<FavoriteItem, IFavoriteItem>, IFavoriteItems
   {
       FavoriteFolder folder;
       public FavoriteItemList(FavoriteFolder folder)
       {
           this.folder = folder;
       }

       /// <summary>
       /// Ids start at 1 and grow by one per Add on this list, so two folders' lists can hand out
       /// the same id. Both arguments must be boxed longs.
       /// </summary>
       public IFavoriteItem Add(object folderId, object photoId)
       {
           FavoriteItem item = new FavoriteItem(folder);
           item.Id = ++maxId;
           item.FolderId = folderId;
           item.MediaId = photoId;
           this.Add(item);
           return item;
       }

       /// <summary>
       /// Matches with object.Equals on boxed values, so an int argument never equals a stored long
       /// id.
       /// </summary>
       public IFavoriteItem FindById(object id)
       {
           foreach(IFavoriteItem item in this)
           {
               if(item.Id.Equals(id))
                   return item;
           }
           return null;
       }

       /// <summary>
       /// Scans from the last index down, so if ids repeat, only the last matching entry is
       /// removed; returns false when none matches.
       /// </summary>
       public bool RemoveById(object id)
        {
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i].Id.Equals(id))
                {
                    this.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

       private long maxId;
   }
}
