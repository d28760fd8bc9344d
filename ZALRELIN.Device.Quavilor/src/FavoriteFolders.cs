/*
 * Keeps a PhotoManager's favorite folders as a pull-only list. Loading empties the list, and both
 * Save overloads return null without starting any work. New folders come from Add(object, string),
 * which builds a Favorite tied back to this list. Lookups are linear scans by id.
 */
using System;

using DORLAVIO.Localization;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    class FavoriteFolders : ReadSyncDataItemList<Favorite, IFavoriteFolder>, IFavoriteFolders
    {
        #region Constructors

        public FavoriteFolders(PhotoManager photoMgr)
        {
            this.photoMgr = photoMgr;
        }
        #endregion

        #region Fields

        internal PhotoManager photoMgr;
        #endregion

        #region IMobileReadSync Members

        /// <summary>
        /// Returns null rather than a task, so the callback passed here is never invoked.
        /// </summary>
        public IAsyncTask Save(SyncCompletedHandler callback, object userState)
        {
            return null;
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            return null;
        }
        #endregion

        #region IFavoriteFolder Members

        public IFavoriteFolder Add(object defaultFolderId, string name)
        {
            // defaultFolderId must be a boxed int; unboxing any other type, such as a boxed long,
            // throws InvalidCastException.
            Favorite favorite = new Favorite(this, (int)defaultFolderId, name);
            this.Add(favorite);
            return favorite;
        }

        IFavoriteFolder IFavoriteFolders.Find(object id)
        {
            // id may be a boxed int or long; Favorite ids are int.
            return Find(Convert.ToInt64(id));
        }

        public IFavoriteFolder Find(long id)
        {
            // Returns the first folder whose Id equals id, or null when none does or the list is
            // empty.
            foreach (Favorite folder in this)
            {
                if (folder.Id == id)
                {
                    return folder;
                }
            }
            return null;
        }
        #endregion

        #region IMobileReadSync 成员

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.Pull; }
        }

        #endregion

        #region ReadSyncDataItemList<FavoriteFolder>

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            // Loading discards every folder and reports success, so the list is empty after each
            // load.
            this.ListClear();
            return true;
        }

        #endregion

        #region IFavoriteFolders 成员


        public IFavoriteFolder Add(object defaultFolderId, FavoriteSubClass subClass, string name)
        {
            throw new NotImplementedException();
        }

        #endregion

    }
}
