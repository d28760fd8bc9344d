/*
 * Holds one thread's messages in memory, together with their load state and a message count. Load
 * either returns a started DummyAsyncTask when the state is Loaded, or starts
 * LoadAndroidKikMsgListTask, which marks the list Loading, raises SyncVersion, clears the list and
 * refills it through Add. The thread list load sets Count beforehand from the stored message
 * count.
 */
using System;
using System.Collections.Generic;

using ZALRELIN.Common;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Kik
{
    /// <summary>
    /// Messages of one thread. Count gives the stored count until the list is loaded, then the real
    /// number of items.
    /// </summary>
    public class KikMsgItemList : IKikMsgItemList
    {
        #region Fields
        KikThread owner;
        List<KikMsgItem> list;
        /// <summary>
        /// Holds the value given to Count's setter, or the real item count that Count caches once
        /// the state is Loaded.
        /// </summary>
        int msgCount;
        #endregion

        #region Constructor
        public KikMsgItemList(KikThread owner)
        {
            this.owner = owner;
            this.list = new List<KikMsgItem>();
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Sets list to null, so afterwards only Clear checks for it. Find, Add, Remove and the
        /// indexer would throw a NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            if (list != null)
            {
                list.Clear();
                list = null;
            }
        }

        #endregion

        #region IMobileList<KikMessageItem>

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            // A loaded list is reused. Any other state starts a new read of the database.
            if (this.SyncState == SyncState.Loaded)
            {
                // No database read happens here. The caller still gets a started task that carries
                // its completed handler and userState.
                DummyAsyncTask dummy = new DummyAsyncTask(true, completed, userState);
                dummy.Start();
                return dummy;
            }

            // Any state other than Loaded, including Loading and Failed, starts a fresh task that
            // clears the list before reading.
            LoadAndroidKikMsgListTask task = new LoadAndroidKikMsgListTask(owner, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// Scans in order and returns the first message with the id. Before a load the list is
        /// empty, so the result is null.
        /// </summary>
        public IKikMsgItem Find(int id)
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

        /// <summary>
        /// Duplicate references are ignored.
        /// </summary>
        public void Add(KikMsgItem item)
        {
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Messages cannot be created here; this always returns null.
        /// </summary>
        public IMsgItem Add(string number, string body)
        {
            return null;
        }
        #endregion

        #region IList<InternalMessageItem>

        /// <summary>
        /// Only empties the list. msgCount and SyncState stay as they are, so during a reload Count
        /// keeps returning the old cached value until the state is Loaded.
        /// </summary>
        public void Clear()
        {
            if (list != null)
            {
                list.Clear();
            }
        }

        /// <summary>
        /// Any IMsgItem that is not a KikMsgItem, and null, returns false without touching the
        /// list.
        /// </summary>
        public bool Remove(IMsgItem item)
        {
            KikMsgItem message = item as KikMsgItem;
            if (message != null)
            {
                return list.Remove(message);
            }
            return false;
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        /// <summary>
        /// A negative index passes the check and throws from List.
        /// </summary>
        public IMsgItem this[int index]
        {
            get
            {
                // An index past the end returns null instead of throwing.
                if (list.Count > index)
                {
                    return list[index];
                }
                return null;
            }
        }
        #endregion

        #region ICollection<InternalMessageItem>

        public void CopyTo(Array array, int index)
        {
            ((System.Collections.ICollection)list).CopyTo(array, index);
        }

        public int Count
        {
            get
            {
                // Once loaded, the real count replaces the stored one, e.g. stored 12 with 10 rows
                // read gives 10.
                if (this.SyncState == SyncState.Loaded)
                {
                    msgCount = list.Count;
                }
                return msgCount;
            }
            // Once the state is Loaded, the next Count read overwrites this value. Setting 12 on a
            // loaded list of 10 still reads 10.
            internal set
            {
                msgCount = value;
            }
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
        #region IEnumerable<InternalMessageItem>

        /// <summary>
        /// Enumerates the inner list directly. If a load calls Clear or Add during the enumeration,
        /// List's enumerator throws InvalidOperationException.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// LoadAndroidKikMsgListTask sets this to Loading at the start, then to Loaded or Failed.
        /// The value decides whether Load reads again and whether Count uses the real count.
        /// </summary>
        public SyncState SyncState
        {
            get;
            internal set;
        }

        /// <summary>
        /// Rises at the start of every load attempt, whether it succeeds or not.
        /// </summary>
        public int SyncVersion
        {
            get;
            internal set;
        }

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Read; }
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }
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

        #region IMobileSync

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IMobileReadSync
        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotImplementedException();
        }
        #endregion

        /// <summary>
        /// Unlike Count, this never refreshes. It returns the last stored or cached value.
        /// </summary>
        public int MessageCount
        {
            // With a stored count of 12 and 10 messages loaded, this reads 12 until Count is read
            // while Loaded, and 10 after that.
            get { return msgCount; }
        }
    }
}
