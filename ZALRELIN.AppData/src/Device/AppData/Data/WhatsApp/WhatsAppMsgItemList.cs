/*
 * Holds WhatsApp message items either for one thread or, when built from the manager alone, for
 * starred messages. Load chooses among four loader tasks based on that mode and the manager's
 * IsIOS flag, then starts the chosen task and returns it. Items enter through Add, which skips
 * duplicates. Count reports a stored number until SyncState becomes Syncronized, and from then on
 * it follows the live list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.AppData.Data.WhatsApp.Android;
using ZALRELIN.Device.AppData.Data.WhatsApp.iOS;

namespace ZALRELIN.Device.AppData.Data.WhatsApp
{
    public class WhatsAppMsgItemList : IWhatsappMsgItemList
    {
        private WhatsAppThread owner;
        private List<WhatsAppMsgItem> list;
        private int msgCount;
        private WhatsAppManager manager;
        /// <summary>
        /// Passed only to the per-thread loaders; the starred-message loaders never receive it.
        /// </summary>
        public SyncCompletedHandler allCompleted;

        /// <summary>
        /// Takes the manager from the thread's Owner, so the thread must already have its manager
        /// set when it builds this list.
        /// </summary>
        public WhatsAppMsgItemList(WhatsAppThread owner)
        {
            this.owner = owner;
            this.list = new List<WhatsAppMsgItem>();
            this.manager = owner.Owner;
        }

        /// <summary>
        /// Leaves owner null. Load relies on that null owner to pick the starred-message loaders.
        /// </summary>
        public WhatsAppMsgItemList(WhatsAppManager manager)//conver :starred messages
        {
            this.manager = manager;
            this.list = new List<WhatsAppMsgItem>();
        }
        /// <summary>
        /// The finalizer and Dispose both clear the list and set it to null. After that only Clear
        /// checks for null; Find, Add, Remove, the indexer, Count and enumeration will throw.
        /// </summary>
        ~WhatsAppMsgItemList()
        {
            Disposing(false);
        }

        #region IWhatsappMsgItemList Members

        public void Dispose()
        {
            Disposing(true);
        }

        private void Disposing(bool dispose)
        {
            if (this.list != null)
            {
                list.Clear();
                list = null;
            }
        }

        internal WhatsAppThread Owner
        {
            get { return owner; }
        }

        internal WhatsAppManager Manager
        {
            get { return this.manager; }
        }
        /// <summary>
        /// Example: a list built from a thread whose manager is not iOS gets
        /// LoadWhatsAppMsgListTask, while a manager-built list on iOS gets
        /// LoadiOSStarredMsgListTask. The task is started before it is returned.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = null;
            if (this.Owner != null)
            {
                if (!this.Owner.Owner.IsIOS)
                    task = new LoadWhatsAppMsgListTask(this.Owner, completed, userState, this.allCompleted);
                else
                    task = new LoadiOSWhatsAppMsgListTask(this.Owner, completed, userState, this.allCompleted);
            }
            else
            {
                if (manager.IsIOS)
                    task = new LoadiOSStarredMsgListTask(this.Manager, completed, userState);
                else
                    task = new LoadStarredMsgListTask(this.Manager, completed, userState);
            }
            if (task != null)
                task.Start();

            return task;
        }

        /// <summary>
        /// Sync State
        /// </summary>
        public SyncState SyncState
        {
            get;
            internal set;
        }

        #endregion

        #region IWhatsappMsgItemList Members

        /// <summary>
        /// Linear scan that returns the first item with a matching Id, or null when none matches.
        /// </summary>
        public IWhatsappMsgItem Find(int id)
        {
            foreach (WhatsAppMsgItem item in this.list)
            {
                if (item.Id == id)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Skips an item that List.Contains already finds, so adding the same item twice keeps a
        /// single entry.
        /// </summary>
        public void Add(WhatsAppMsgItem item)
        {
            if (!this.list.Contains(item))
                this.list.Add(item);
        }

        #endregion

        #region IMsgItemList Members

        public IMsgItem Add(string number, string body)
        {
            return null;
        }

        public void Clear()
        {
            if (list != null)
                list.Clear();
        }

        /// <summary>
        /// Returns false for items that are not WhatsAppMsgItem, without touching the list.
        /// </summary>
        public bool Remove(IMsgItem item)
        {
            WhatsAppMsgItem ti = item as WhatsAppMsgItem;
            if (ti == null)
                return false;

            return list.Remove(ti);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        /// <summary>
        /// An index at or past the end gives null instead of an exception. With 3 items, index 5
        /// gives null, but index -1 still throws ArgumentOutOfRangeException from List.
        /// </summary>
        public IMsgItem this[int index]
        {
            get
            {
                if (list.Count > index)

                    return list[index];
                return null;
            }
        }

        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            ((ICollection)list).CopyTo(array, index);
        }

        /// <summary>
        /// Before syncing, this returns the value stored through the internal setter, for example
        /// 120 while fewer items are loaded. Once SyncState is Syncronized, each read overwrites
        /// that value with list.Count.
        /// </summary>
        public int Count
        {
            get
            {
                if (this.SyncState == SyncState.Syncronized)
                    this.msgCount = this.list.Count;
                return this.msgCount;
            }
            internal set { this.msgCount = value; }
        }

        public bool IsSynchronized
        {
            // Returns true without taking any lock itself.
            get { return true; }
        }

        public object SyncRoot
        {
            // Returns the inner list object, so callers who lock on SyncRoot lock on the list
            // itself.
            get { return list; }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Enumerates the inner list directly. Adding or removing items during enumeration makes
        /// List throw InvalidOperationException.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        #endregion

        #region IDataItemList Members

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

        #region IMobileSync Members

        public MobileSyncSupports SyncSupports
        {
            get { throw new NotImplementedException(); }
        }

        public int SyncVersion
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region IMobileReadSync Members

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IMobileListSync Members

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }

        #endregion

        #region IMobileWriteSync Members

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
