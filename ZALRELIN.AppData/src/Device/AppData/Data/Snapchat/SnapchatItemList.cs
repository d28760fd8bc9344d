/*
 * Keeps the messages of one Snapchat thread in a private list that other code fills through Add
 * and then orders with SortByTime. Load reads nothing and only reports completion. Indexing,
 * counting, enumeration and CopyTo all work directly on that list. Saving, the Modified flag and
 * RejectChanges throw, and Dispose only empties the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device.AppData;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.iTunesBackup;

namespace ZALRELIN.Device.AppData.Data.Snapchat
{
    /// <summary>
    /// Read-only message list for one thread; the load task fills it and saving throws
    /// NotSupportedException.
    /// </summary>
    public class SnapchatItemList : ISnapchatItemList, IDisposable
    {
        readonly SnapchatThread owner;
        readonly List<SnapchatItem> list = new List<SnapchatItem>();

        internal SnapchatItemList(SnapchatThread owner)
        {
            this.owner = owner;
        }

        public SyncState SyncState { get; internal set; }

        public int SyncVersion { get; internal set; }

        /// <summary>
        /// List.Sort is not stable, so messages with equal times may change their order from one
        /// sort to the next.
        /// </summary>
        internal void SortByTime()
        {
            // Oldest message first, the reverse of the thread list order.
            list.Sort(delegate(SnapchatItem a, SnapchatItem b) { return a.Time.CompareTo(b.Time); });
        }

        #region IMobileReadSync

        /// <summary>
        /// Messages are filled in by the thread list load, so this completes at once without
        /// reading anything.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            DummyAsyncTask task = new DummyAsyncTask(true, completed, userState);
            // The task is started here before it is returned, so the caller only waits for the
            // completion callback.
            task.Start();
            return task;
        }

        #endregion

        /// <summary>
        /// Adding an item already in the list has no effect.
        /// </summary>
        public void Add(SnapchatItem item)
        {
            // Contains scans the whole list, so adding n items one by one costs on the order of n
            // squared comparisons.
            if (!list.Contains(item))
                list.Add(item);
        }

        public IMsgItem Add(string number, string body)
        {
            return null;
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Remove(IMsgItem item)
        {
            // An IMsgItem that is not a SnapchatItem casts to null, so Remove returns false for it
            // unless a null entry was added earlier.
            return list.Remove(item as SnapchatItem);
        }

        public void RemoveAt(int index)
        {
            // Unlike the indexer, a bad index here throws ArgumentOutOfRangeException.
            list.RemoveAt(index);
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public IMsgItem this[int index]
        {
            get
            {
                if (index < 0 || index >= list.Count) return null;
                return list[index];
            }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)list).CopyTo(array, index);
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

        public IEnumerator GetEnumerator()
        {
            // This is the list's own enumerator, so calling Add, Remove, Clear or SortByTime
            // during enumeration makes the next MoveNext throw InvalidOperationException.
            return list.GetEnumerator();
        }

        public ZALRELIN.Device.MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Read; }
        }

        public ZALRELIN.Device.MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.Loading; }
        }

        #region IItemValueSync

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IDataItemList

        public event DataItemChangeEventHandler ItemChanged;

        public event DataItemChangeEventHandler ItemChanging;

        public event DataItemCommitEventHandler ItemCommited;

        public event DataItemCommitEventHandler ItemCommiting;

        public bool Modified
        {
            get { throw new NotSupportedException(); }
        }

        public void RejectChanges()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // Clearing does not block later use, so Add can fill the list again after Dispose.
            list.Clear();
        }

        #endregion
    }
}
