/*
 * Keeps the in-memory list of Chrome bookmarks and loads it through an async task that runs
 * LoadChromeBookmarksTask inline while holding the list's lock. The list tracks the highest id it
 * has seen, so bookmarks added locally get fresh ids. It also exposes a sync state that each load
 * moves from Loading to Loaded or Failed. Both public Load overloads request a full load.
 */
using System;

using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Chrome
{
    public class ChormeBookmarkList : DataItemList<ChormeBookmark, IBookmark>, IBookmarkList
    {
        private readonly ChromeBookmarksManager owner;
        private SyncState syncState;
        /// <summary>
        /// Highest bookmark id in the list; each load resets it to 0 and OnAddItem raises it.
        /// </summary>
        private int maxId;

        internal ChormeBookmarkList(ChromeBookmarksManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Keeps maxId at the largest id among added items, so loading bookmarks with ids 3, 9 and
        /// 4 leaves it at 9.
        /// </summary>
        protected override void OnAddItem(ChormeBookmark item)
        {
            base.OnAddItem(item);
            if (item.Id > maxId)
            {
                maxId = item.Id;
            }
        }

        /// <summary>
        /// The id comes from ++maxId and is set only after the item is in the list: with maxId at
        /// 9, the new bookmark gets id 10 and maxId becomes 10.
        /// </summary>
        public IBookmark Add(string title, string url, int parentId, BookmarkType type)
        {
            ChormeBookmark item = new ChormeBookmark(owner, title, url, parentId, type);
            Add(item);
            item.Id = ++maxId;
            return item;
        }

        /// <summary>
        /// Linear scan that returns the first bookmark with the given id, or null when none
        /// matches.
        /// </summary>
        public IBookmark Find(int id)
        {
            foreach (ChormeBookmark item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }

        #region IMobileSync

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return Load(MobileResLoadWay.Std, completed, userState);
        }

        public IAsyncTask Load(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
        {
            //Only load full
            return this.GetLoadTask(SyncLoadKind.Full, loadWay, completed, userState).Start(ExpectTaskState.Running);
        }

        public AsyncTask GetLoadTask(SyncLoadKind loadKind, MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
        {
            return AsyncTask.NewTask(string.Empty, OnLoadWorker, loadKind, loadWay, completed, userState);
        }

        /// <summary>
        /// Runs on the task's worker thread while holding SyncRoot. It marks the list Loading,
        /// resets maxId, empties the list and runs the loader inline. AcceptChanges is then called
        /// on either outcome, but the version is raised only when the load succeeds, so the version
        /// changes only after a complete load.
        /// </summary>
        private bool OnLoadWorker(AsyncTask task, SyncLoadKind loadKind, MobileResLoadWay loadWay)
        {
            lock (this.SyncRoot)
            {
                syncState = SyncState.Loading;
                maxId = 0;
                this.ListClear();

                bool ok = task.ExecuteTask(new LoadChromeBookmarksTask(owner, null, null));

                this.AcceptChanges();

                if (ok)
                {
                    this.IncVersion();
                    syncState = SyncState.Loaded;
                }
                else
                {
                    syncState = SyncState.Failed;
                }

                return ok;
            }
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            return Save(completed, null, userState);
        }

        public IAsyncTask Save(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IMobileListSync

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.Add; }
        }

        #endregion

        #region IMobileReadSync

        public SyncState SyncState
        {
            get { return syncState; }
            set { syncState = value; }
        }

        #endregion
        #region IMobileListSync

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Read; }
        }
        #endregion
    }
}
