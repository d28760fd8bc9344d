/*
 * Holds the Kik chat threads of one manager and drives their loading and statistics. Load starts
 * LoadAndroidKikThreadListTask, which clears this list, adds one thread per chat and sets
 * SyncState and MsgCount. Once the state is Loaded, later loads return a dummy task instead of
 * reading again. LoadStat fills a cached statistics item from MsgCount, loading the threads first
 * if needed. It recomputes the item only while it is marked dirty, which is set at construction
 * and on every Clear.
 */
using System;
using System.Collections.Generic;

using ZALRELIN.Common;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.App;

namespace ZALRELIN.Device.AppData.Data.Kik
{
    public class KikThreadList : IKikThreadList, IMsgThreadList
    {
        #region Fields
        KikManager owner;
        List<KikThread> list;
        
        /// <summary>
        /// Cached statistics; its IsDirtied flag decides whether OnLoadStatWork recomputes it.
        /// </summary>
        readonly StatItem statItem;
        #endregion

        #region Constructor
        internal KikThreadList(KikManager owner)
        {
            this.owner = owner;
            this.list = new List<KikThread>();

            this.statItem = new StatItem();
            // Starts dirty so the first LoadStat call computes the count.
            this.statItem.IsDirtied = true;
        }
        #endregion

        public void Dispose()
        {
            if (list != null)
            {
                list.Clear();
                list = null;
            }
        }

        internal KikManager Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Total messages across all threads. The thread loader sums it from each chat record's
        /// message count, not by counting loaded items.
        /// </summary>
        internal int MsgCount
        {
            get;
            set;
        }

        public IStatItem StatItem
        {
            get { return this.statItem; }
        }

        #region Public methods
        /// <summary>
        /// Ignores a thread already in the list, so the same instance is never stored twice.
        /// </summary>
        public void Add(KikThread thread)
        {
            if (!list.Contains(thread))
            {
                list.Add(thread);
            }
        }

        /// <summary>
        /// Linear scan that returns the first thread with the given id, or null.
        /// </summary>
        public IKikThread Find(int id)
        {
            foreach (var item in list)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }

        #endregion

        #region IMessageThreadList
        public IMsgThread Add(string[] numbers, DateTime lastTime)
        {
            return null;
        }

        public IMsgThread Find(string[] numbers)
        {
            return null;
        }
        #endregion

        #region IList<IMessageThread>

        /// <summary>
        /// Besides emptying the list, resets the message total and marks the statistics dirty, so
        /// the next LoadStat recomputes them. The thread loader calls this at the start of each
        /// load.
        /// </summary>
        public void Clear()
        {
            if (list != null)
            {
                list.Clear();
            }
            this.MsgCount = 0;
            this.statItem.IsDirtied = true;
        }

        /// <summary>
        /// Only KikThread instances are stored, so any other thread type returns false.
        /// </summary>
        public bool Remove(IMsgThread item)
        {
            KikThread thread = item as KikThread;
            if (thread != null)
            {
                return list.Remove(thread);
            }
            return false;
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        /// <summary>
        /// An index at or past the end yields null instead of throwing.
        /// </summary>
        public IMsgThread this[int index]
        {
            get
            {
                if (list.Count > index)
                {
                    return list[index];
                }
                return null;
            }
        }
        #endregion

        #region ICollection<IMessageThread>

        public void CopyTo(Array array, int index)
        {
            ((System.Collections.ICollection)list).CopyTo(array, index);
        }

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsSynchronized
        {
            get { return true; }
        }

        public object SyncRoot
        {
            get { return list; }
        }
        #endregion
        #region IEnumerable<IMessageThread>

        public System.Collections.IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion
        #region IMobileListSync

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }

        #endregion

        #region IMobileSync

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return Load(MobileResLoadWay.Std, completed, userState);
        }

        /// <summary>
        /// Once the list is Loaded, this returns an already-started DummyAsyncTask that carries the
        /// caller's handler and state, and the database is not read again. Otherwise a new loader
        /// task, given the requested load way, reads the source again.
        /// </summary>
        public IAsyncTask Load(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
        {
            if (this.SyncState == SyncState.Loaded)
            {
                DummyAsyncTask dummy = new DummyAsyncTask(true, completed, userState);
                dummy.Start();
                return dummy;
            }

            LoadAndroidKikThreadListTask task = new LoadAndroidKikThreadListTask(owner, loadWay, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// Runs OnLoadStatWork on a new async task with no work state; the handler and user state
        /// go to the task.
        /// </summary>
        public IAsyncTask LoadStat(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(new AsyncTaskWorkCallback(OnLoadStatWork), null, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// With the statistics dirty and the threads not loaded, this first runs the loader inline
        /// with the manager's last load way. If that load summed 3 and 5 messages, it then sets
        /// Count to 8, Size to 0 and clears the dirty flag. When the statistics are clean it
        /// returns true at once. A failed load returns false and leaves the statistics dirty.
        /// </summary>
        bool OnLoadStatWork(AsyncTask task, object userState)
        {
            //quick stat
            if (this.statItem.IsDirtied)
            {
                if (this.SyncState != SyncState.Loaded)
                {
                    if (!task.ExecuteTask(new LoadAndroidKikThreadListTask(owner, owner.LoadWay, null, null)))
                    {
                        return false;
                    }
                }
                this.statItem.Count = this.MsgCount;
                this.statItem.Size = 0;
                this.statItem.IsDirtied = false;
            }
            
            return true;
        }

        #endregion

        #region IMobileReadSync
        public SyncState SyncState
        {
            get;
            internal set;
        }
        #endregion

        #region IMobileListSync
        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Read; }

        }

        /// <summary>
        /// Raised by each thread-loader run before the list is cleared, so it changes on every load
        /// attempt.
        /// </summary>
        public int SyncVersion
        {
            get;
            internal set;
        }
        #endregion

        #region IMobileWriteSync
        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IDataItemList
        public event DataItemChangeEventHandler ItemChanged;
        public event DataItemChangeEventHandler ItemChanging;
        public event DataItemCommitEventHandler ItemCommited;
        public event DataItemCommitEventHandler ItemCommiting;

        public bool Modified
        {
            get { throw new NotImplementedException(); }
        }

        public void RejectChanges()
        {
            throw new NotImplementedException();
        }
        #endregion

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotImplementedException();
        }
    }
}
