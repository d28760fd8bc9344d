/*
 * Holds the PhotoManager's favorites folders. It creates new folders with increasing ids and finds
 * them by id. Folders made here share the manager passed in at construction.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
    class FavoriteFolderList : ReadWriteSyncItemList<FavoriteFolder, IFavoriteFolder>, IFavoriteFolders
    {
        PhotoManager owner;

        public FavoriteFolderList(PhotoManager owner)
        {
            this.owner = owner;
        }

        public IFavoriteFolder Add(object defaultFolderId, string name)
        {
            return Add(defaultFolderId, FavoriteSubClass.Picture, name);
        }

        /// <summary>
        /// The id is set last from the pre-incremented counter, so it starts at 1; the third Add on
        /// a fresh list gets 3. DefaultFolderId must be a boxed long, or the setter throws.
        /// </summary>
        public IFavoriteFolder Add(object defaultFolderId, FavoriteSubClass subClass, string name)
        {
            FavoriteFolder item = new FavoriteFolder(owner);
            item.DefaultFolderId = defaultFolderId;
            item.Title = name;
            item.SubClass = subClass;
            item.Id = ++maxId;
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Uses object.Equals on the boxed long Id, so the argument must also be a boxed long:
        /// passing an int 3 does not match an Id of 3L. Returns null when nothing matches.
        /// </summary>
        public IFavoriteFolder Find(object id)
        {
            foreach (IFavoriteFolder item in this)
            {
                if (item.Id.Equals(id))
                    return item;
            }
            return null;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return true;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            throw new NotSupportedException();
        }

        public override MobileSyncSupports SyncSupports { get { return MobileSyncSupports.List; } }

        private const string FavoriteListName = "Favorites.list";

        /// <summary>
        /// Only ever incremented in this class, so ids of folders that were removed are not handed
        /// out again.
        /// </summary>
        private long maxId;
    }
}
