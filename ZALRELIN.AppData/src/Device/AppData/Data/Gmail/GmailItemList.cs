/*
 * Holds the messages of one thread in memory. The messages are filled in by the thread-list
 * loader, not by this list's own Load, which only runs a dummy task. Only loading is advertised:
 * SyncSupports reports Load, SupportSyncMethods reports None, and both Save overloads, Modified
 * and RejectChanges throw NotSupportedException. SyncState and SyncVersion can only be set from
 * within the assembly; the loader sets SyncState to LoadOk once a thread's messages are in place.
 */
using System;
using System.Collections;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Gmail
{
    public class GmailItemList : IGmailItemList
    {
        private readonly GmailThread owner;
        private readonly System.Collections.Generic.List<GmailItem> list = new System.Collections.Generic.List<GmailItem>();

        internal GmailItemList(GmailThread owner)
        {
            this.owner = owner;
        }

        public SyncState SyncState { get; internal set; }

        public int SyncVersion { get; internal set; }

        /// <summary>
        /// Sorts oldest first, ascending by Time, whereas GmailThreadList.SortByTime puts threads
        /// newest first. List.Sort is not stable, so messages with equal times may change relative
        /// order.
        /// </summary>
        internal void SortByTime()
        {
            list.Sort(delegate(GmailItem a, GmailItem b) { return a.Time.CompareTo(b.Time); });
        }

        /// <summary>
        /// Duplicate items are skipped, so a message cannot appear twice in the thread through this
        /// method.
        /// </summary>
        public void Add(GmailItem item)
        {
            if (!list.Contains(item)) list.Add(item);
        }

        /// <summary>
        /// No data is read here. A DummyAsyncTask is started and returned at once, and the messages
        /// already in the list are what the caller sees.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            DummyAsyncTask task = new DummyAsyncTask(true, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// Adding a message from a number and body is not available for Gmail threads. The method
        /// returns null and leaves the list unchanged.
        /// </summary>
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
            return list.Remove(item as GmailItem);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        /// <summary>
        /// An out-of-range index yields null instead of throwing. For example, index 3 in a
        /// three-message list returns null.
        /// </summary>
        public IMsgItem this[int index]
        {
            get
            {
                if (index < 0 || index >= list.Count)
                {
                    return null;
                }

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
            return list.GetEnumerator();
        }

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Load; }
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotSupportedException();
        }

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

        public void Dispose()
        {
            // Disposing only empties the list. The messages are not disposed.
            list.Clear();
        }
    }
}
