/*
 * Keeps the WhatsApp threads of one manager and starts loading them. Load and GetLoadTask both
 * pick an iOS or Android thread loader from the manager's IsIOS flag. Load starts the task itself,
 * while GetLoadTask only builds and returns it. LoadSearchContentResult starts a search task that
 * is given the manager and the search text rather than this list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device.Base;
using System.Diagnostics;
using ZALRELIN.Device.AppData.Data.WhatsApp.iOS;
using ZALRELIN.Device.AppData.Data.WhatsApp.Android;

namespace ZALRELIN.Device.AppData.Data.WhatsApp
{
    /// <summary>
    /// Whatsapp Threads list
    /// </summary>
    class WhatsAppThreadList : BaseMsgThreadList<WhatsAppThread, IWhatsappThread>, IWhatsappThreadList
    {
        private WhatsAppManager owner;
        private List<WhatsAppThread> list;
        /// <summary>
        /// Handed only to the iOS thread loader; the Android path never sees it.
        /// </summary>
        private bool isWB;
        public WhatsAppThreadList(WhatsAppManager owner,bool isWB)
        {
            this.owner = owner;
            this.isWB = isWB;
            list = new List<WhatsAppThread>();
        }

        /// <summary>
        /// Empties the list and sets it to null. Later calls to Find, Add, Count or enumeration
        /// will then throw, while Clear checks for null.
        /// </summary>
        private void Disposing(bool disposing)
        {
            if (list != null)
            {
                list.Clear();
                list = null;
            }
        }

        ~WhatsAppThreadList()
        {
            // Writes a trace line whenever the finalizer runs.
            Trace.WriteLine("Release: WhatsAppThreadList");
            Disposing(false);
        }

        #region IWhatsappThreadList Members

        public void Dispose()
        {
            Disposing(true);
        }

        internal WhatsAppManager Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Linear scan that returns the first thread with a matching Id, or null when none matches.
        /// </summary>
        public IWhatsappThread Find(int id)
        {
            foreach (WhatsAppThread t in list)
            {
                if (t.Id == id)
                    return t;
            }
            return null;
        }

        /// <summary>
        /// Ignores a thread that List.Contains already finds, so each thread object is stored once.
        /// </summary>
        public void Add(WhatsAppThread thread)
        {
            if (!list.Contains(thread))
                list.Add(thread);
        }


        public IMsgThread Add(string[] numbers, DateTime lastTime)
        {
            return null;
            
        }

        public IMsgThread Find(string[] numbers)
        {
            return null;
        }

        #endregion


        #region IList Members

        public void Clear()
        {
            if (list != null)
                list.Clear();
        }

        /// <summary>
        /// Returns false when the item is not a WhatsAppThread, without touching the list.
        /// </summary>
        public bool Remove(IMsgThread item)
        {
            WhatsAppThread tr = item as WhatsAppThread;
            if (tr == null)
                return false;

            return list.Remove(tr);

        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public IMsgThread this[int index]
        {
            get
            {
                // An index at or past Count gives null, while a negative index still throws from
                // List.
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

        public int Count
        {
            // Always the live list size; unlike the message list, there is no stored count.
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

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IMobileListSync Members

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }

        public override AsyncTask GetLoadTask(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
        {
            // The iOS loader gets isWB and ignores loadWay. The Android loader instead gets the
            // manager and loadWay. The returned task is not started here.
            if (owner.IsIOS)
                return new LoadiOSWhatsAppThreadListTask(this, completed, userState,isWB);
            return new LoadAndroidWhatsAppThreadListTask(this, owner, loadWay, completed, userState);
        }
        
        public  IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            // Same platform choice as GetLoadTask, but the Android loader is built without a
            // loadWay, and the task is started before it is returned.
            if (owner.IsIOS)
            {
                LoadiOSWhatsAppThreadListTask task = new LoadiOSWhatsAppThreadListTask(this, completed, userState,isWB);
                task.Start();
                return task;           
            }
            else
            {
                LoadAndroidWhatsAppThreadListTask task = new LoadAndroidWhatsAppThreadListTask(this, owner, completed, userState);
                task.Start();
                return task;
            }
        }

        /// <summary>
        /// Load Search List Result
        /// </summary>
        /// <returns>Task</returns>
        public IAsyncTask LoadSearchContentResult(string searchContent, SyncCompletedHandler completed, object userState)
        {
            // A new search task is created and started on every call; the tasks get the manager
            // and search text, not this list.
            if (owner.IsIOS)
            {
                LoadiOSWhatsAppMsgSearchListTask task = new LoadiOSWhatsAppMsgSearchListTask(owner, searchContent, completed, userState);
                task.Start();
                return task;
            }
            else
            {
                LoadWhatsAppMsgSearchListTask task = new LoadWhatsAppMsgSearchListTask(owner, searchContent, completed, userState);
                task.Start();
                return task;
            }
            
        }

        #endregion

        #region IMobileReadSync Members


        public SyncState SyncState
        {
            // Public read with an internal setter, so only code in this assembly can mark the list
            // as synced.
            get;
            internal set;
        }

        #endregion

        #region IMobileSync Members

        public MobileSyncSupports SyncSupports
        {
            // Always reports read-only support.
            get { return MobileSyncSupports.ReadOnly; }
        }

        public int SyncVersion
        {
            // Plain auto-property with no validation; it holds 0 until someone sets it.
            get;
            set;
        }

        #endregion

        #region IMobileWriteSync Members

        /// <summary>
        /// Save
        /// </summary>
        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IDataItemList Members
        /// <summary>
        /// item changed
        /// </summary>
        public event DataItemChangeEventHandler ItemChanged;
        /// <summary>
        /// item changing
        /// </summary>
        public event DataItemChangeEventHandler ItemChanging;
        /// <summary>
        /// item commited
        /// </summary>
        public event DataItemCommitEventHandler ItemCommited;
        /// <summary>
        /// item commiting
        /// </summary>
        public event DataItemCommitEventHandler ItemCommiting;

        /// <summary>
        /// modified
        /// </summary>
        public bool Modified
        {
            get { throw new NotImplementedException(); }
        }
        /// <summary>
        /// reject changes
        /// </summary>
        public void RejectChanges()
        {
            throw new NotImplementedException();
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
