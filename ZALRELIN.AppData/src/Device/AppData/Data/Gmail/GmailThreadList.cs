/*
 * Top-level in-memory list of Gmail threads for one manager. Load starts a
 * LoadAndroidGmailThreadListTask, which reaches this list through the manager, clears it and
 * refills it. During that run FindInternal merges threads seen in several databases, Recount
 * totals their messages and SortByTime orders them newest first. Threads can be looked up by
 * internal key or by Gmail thread id, both by case-insensitive linear scan. The number-based Find
 * and Add return null, and saving and change tracking throw NotSupportedException.
 */
using System;
using System.Collections;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Gmail
{
    public class GmailThreadList : IGmailThreadList
    {
        private readonly GmailManager owner;
        private readonly System.Collections.Generic.List<GmailThread> list = new System.Collections.Generic.List<GmailThread>();

        internal GmailThreadList(GmailManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Cached total of messages across all threads. It changes only through Recount or the
        /// loader's reset, so Add, Remove and Clear leave it stale.
        /// </summary>
        internal int MsgCount { get; set; }

        public SyncState SyncState { get; internal set; }

        public int SyncVersion { get; internal set; }

        /// <summary>
        /// Loading with MobileResLoadWay.None skips the recovered-database pass.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return Load(MobileResLoadWay.None, completed, userState);
        }

        /// <summary>
        /// The task is started immediately and returned. It works on the manager's thread list,
        /// which is this instance when the manager owns it.
        /// </summary>
        public IAsyncTask Load(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
        {
            LoadAndroidGmailThreadListTask task = new LoadAndroidGmailThreadListTask(owner, loadWay, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// Keys compare case-insensitively, so "A|T1" and "a|t1" find the same thread. The first
        /// match is returned, or null when none matches.
        /// </summary>
        internal GmailThread FindInternal(string key)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (string.Equals(list[i].InternalKey, key, StringComparison.OrdinalIgnoreCase))
                {
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Sums the current message count of every thread. For example, threads holding 3, 0 and 5
        /// messages give MsgCount 8.
        /// </summary>
        internal void Recount()
        {
            int total = 0;
            for (int i = 0; i < list.Count; i++)
            {
                total += list[i].Items.Count;
            }
            MsgCount = total;
        }

        /// <summary>
        /// The comparison is b against a, so the newest thread comes first.
        /// </summary>
        internal void SortByTime()
        {
            list.Sort(delegate(GmailThread a, GmailThread b) { return b.Time.CompareTo(a.Time); });
        }

        public void Add(GmailThread thread)
        {
            if (!list.Contains(thread)) list.Add(thread);
        }

        /// <summary>
        /// Case-insensitive match on the Gmail thread id. It returns the first match or null;
        /// unlike FindInternal it does not consider the account.
        /// </summary>
        public GmailThread Find(string threadId)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (string.Equals(list[i].ThreadId, threadId, StringComparison.OrdinalIgnoreCase)) return list[i];
            }
            return null;
        }

        IGmailThread IGmailThreadList.Find(string threadId)
        {
            return Find(threadId);
        }

        /// <summary>
        /// Gmail threads are not found by phone numbers, so this always returns null.
        /// </summary>
        public IMsgThread Find(string[] numbers)
        {
            return null;
        }

        /// <summary>
        /// Gmail threads cannot be created from numbers here. The method returns null and adds
        /// nothing.
        /// </summary>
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
            return list.Remove(item as GmailThread);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        /// <summary>
        /// An out-of-range index yields null instead of throwing.
        /// </summary>
        public IMsgThread this[int index]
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

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Load; }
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
            // Disposing only empties the list. The threads and their message lists are not
            // disposed.
            list.Clear();
        }
    }
}
