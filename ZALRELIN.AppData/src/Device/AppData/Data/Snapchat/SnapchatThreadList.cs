/*
 * Holds the Snapchat conversations of one manager and supports reading only. Load starts a
 * LoadAndroidSnapchatThreadListTask with the requested load way. That task writes SyncState,
 * SyncVersion and MsgCount through internal setters, and uses AllThreads, Recount and SortByTime;
 * outside callers see this state read-only. Lookups by conversation id ignore case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device.AppData;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.iTunesBackup;

namespace ZALRELIN.Device.AppData.Data.Snapchat
{
    public class SnapchatThreadList : ISnapchatThreadList, IDisposable
    {
        readonly SnapchatManager owner;
        readonly List<SnapchatThread> list = new List<SnapchatThread>();

        internal SnapchatThreadList(SnapchatManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Returns the live list itself. The loader only enumerates it here; adding to the list
        /// during that enumeration would throw.
        /// </summary>
        internal IEnumerable<SnapchatThread> AllThreads
        {
            get { return list; }
        }

        /// <summary>
        /// Holds a stale value until the loader resets it to zero or Recount runs.
        /// </summary>
        internal int MsgCount { get; set; }

        public SyncState SyncState { get; internal set; }

        public int SyncVersion { get; internal set; }

        /// <summary>
        /// Sums item counts over all threads; for example, threads with 3 and 5 items give 8.
        /// </summary>
        internal void Recount()
        {
            int total = 0;
            for (int i = 0; i < list.Count; i++)
                total += list[i].Items.Count;
            MsgCount = total;
        }

        internal void SortByTime()
        {
            // Compares b with a, so a later Time sorts before an earlier one and the newest thread
            // comes first.
            list.Sort(delegate(SnapchatThread a, SnapchatThread b) { return b.Time.CompareTo(a.Time); });
        }

        #region IMobileReadSync

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return Load(MobileResLoadWay.All, completed, userState);
        }

        #endregion

        /// <summary>
        /// Starts the task at once and returns it while it runs; results arrive through the
        /// completed handler and SyncState.
        /// </summary>
        public IAsyncTask Load(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
        {
            LoadAndroidSnapchatThreadListTask task = new LoadAndroidSnapchatThreadListTask(owner, loadWay, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// Skips only the same instance. Two threads with the same conversation id would both be
        /// added; the loader's id set prevents that.
        /// </summary>
        public void Add(SnapchatThread thread)
        {
            if (!list.Contains(thread))
                list.Add(thread);
        }

        /// <summary>
        /// Linear scan ignoring case; the first match wins, and null means none.
        /// </summary>
        public SnapchatThread Find(string conversationId)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (string.Equals(list[i].ConversationId, conversationId, StringComparison.OrdinalIgnoreCase))
                    return list[i];
            }
            return null;
        }

        ISnapchatThread ISnapchatThreadList.Find(string conversationId)
        {
            return Find(conversationId);
        }

        public IMsgThread Find(string[] numbers)
        {
            return null;
        }

        public IMsgThread Add(string[] numbers, DateTime lastTime)
        {
            return null;
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Remove(IMsgThread item)
        {
            return list.Remove(item as SnapchatThread);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public IMsgThread this[int index]
        {
            get
            {
                // Out of range gives null rather than an exception, unlike RemoveAt.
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
            return list.GetEnumerator();
        }

        /// <summary>
        /// Loading is the only sync method reported, and Read the only support.
        /// </summary>
        public ZALRELIN.Device.MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.Loading; }
        }

        public ZALRELIN.Device.MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Read; }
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

        /// <summary>
        /// Clears the list without disposing the threads it held.
        /// </summary>
        public void Dispose()
        {
            list.Clear();
        }

        #endregion
    }
}
