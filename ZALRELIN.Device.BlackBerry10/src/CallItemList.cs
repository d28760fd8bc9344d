/*
 * Holds the call log items of one CallManager and tracks their sync state. Load marks the list
 * Loading and starts a CalllogDBLoadTask, which reads the unzipped backup database, fills this
 * list and then marks it Loaded. Reset returns the list to None and empties it. Items can also be
 * appended directly through Add and looked up by id through Find, while both Save overloads throw
 * NotImplementedException.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    internal class CallItemList : DataItemList<CallItem, ICallItem>, ICallItemList
    {
        private CallManager owner;
        private SyncState syncState = SyncState.None;

        public CallItemList(CallManager owner)
        {
            this.owner = owner;
        }

        internal void Reset()
        {
            syncState = SyncState.None;
            this.ListClear();
        }

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            // When the device does not allow loading, an empty started AsyncTask comes back,
            // reporting to callback; no load runs and the state is left unchanged.
            if (owner.Device.AllowLoadData)
            {
                // Loading is set before the task starts, so SyncState reads Loading until the
                // task's work sets it to Loaded.
                syncState = SyncState.Loading;
                // The database location comes from the manager's unzip path, and the device's
                // version decides which directory layout and query CalllogDB uses.
                CalllogDBLoadTask task = new CalllogDBLoadTask(owner, owner.UnzipPath, owner.Device.BBVersion, callback, userState);
                task.Start();
                return task;
            }
            else
            {
                return new AsyncTask(callback, userState).Start(ExpectTaskState.Running);
            }
        }

        #region ICallItemList Members

        public IAsyncTask Save(SyncCompletedHandler callback, object userState)
        {
            throw new NotImplementedException();
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler callback, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IMobileListSync Members

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.AsyncCallbackAndPooling; }
        }

        #endregion

        #region IMobileSync Members

        public SyncState SyncState
        {
            get
            {
                return syncState;
            }
            internal set
            {
                syncState = value;
            }
        }
        #endregion

        #region IMobileReadSync Members

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Synchronous | MobileSyncSupports.Asynchronous; }
        }

        #endregion

        #region ICallItemList Members

        public ICallItem Add(string number, DateTime time, TimeSpan duration, Device.CallType calltype)
        {
            // The new item is appended without any check for an existing entry with the same
            // number and time.
            var item = new CallItem(owner, number, time, duration, calltype);
            this.Add(item);
            return item;
        }

        #endregion

        public CallItem Find(int id)
        {
            // Linear scan in list order; the first item with a matching Id wins, and null comes
            // back when none matches.
            foreach (CallItem item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }

            return null;
        }

        #region ICallItemList Members

        ICallItem ICallItemList.Find(int id)
        {
            return Find(id);
        }

        #endregion
    }
}
