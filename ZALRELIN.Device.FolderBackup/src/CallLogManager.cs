/*
 * Serves a read-only call log from a backup folder. CalllogManager owns one CallItemList and hands
 * it out through CallLog. When loaded, the list reads CallLog.dat from the owner's Device.Path and
 * builds one CallItem per row. Every write-type call here (adding, clearing, hanging up, preparing
 * a save and saving) throws instead of changing anything.
 */
using System;
using System.IO;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    /// <summary>
    /// Read Only Call Log manager
    /// </summary>
    class CalllogManager : ICallManager
    {
        public const string CallListName = "CallLog.dat";

        private BackupDevice device;
        private CallItemList callList;

        public CalllogManager(BackupDevice device)
        {
            this.device = device;
            // The list gets this manager so it can reach Device.Path when loading.
            this.callList = new CallItemList(this);
        }

        #region ICallManager Members

        public BackupDevice Device
        {
            get { return device; }
        }

        public IAsyncTask ClearAll(ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException("Old BackupDevice is read Only");
        }

        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            throw new InvalidOperationException("Old BackupDevice is read Only");
        }

        public ICallItemList CallLog
        {
            get { return this.callList; }
        }

        public IBlockedCallList BlockedList
        {
            get { throw new NotImplementedException(); }
        }

        public IAsyncTask Hangup(ZALRELIN.Device.SyncCompletedHandler completed)
        {
            throw new NotSupportedException("Old BackupDevice is read Only");
        }

        public event CallInEventHandler CallInNotification
        {
            // Subscriptions are accepted and discarded, so handlers added here are never invoked.
            add { }
            remove { }
        }

        public CallCapacitabilities Capacitabilities
        {
            get { return CallCapacitabilities.Normal; }
        }

        #endregion

    }

    class CallItemList : Base.ReadWriteSyncItemList<CallItem, ICallItem>, ICallItemList
    {
        private CalllogManager owner;

        public CallItemList(CalllogManager owner)
        {
            this.owner = owner;
        }

        protected override bool OnLoad(ZALRELIN.Device.AsyncTask task, object userState)
        {
            // The list is cleared first so that a repeated load replaces the items instead of
            // appending duplicates.
            ListClear();

            string filepath = Path.Combine(owner.Device.Path, CalllogManager.CallListName);

            // A missing file is not an error: the list stays empty and the load still returns
            // true.
            if (File.Exists(filepath))
            {
                CallLogDataSet callLogSet = new CallLogDataSet();
                // IgnoreSchema reads into the dataset's own schema and drops any data that does
                // not fit it.
                callLogSet.ReadXml(filepath, System.Data.XmlReadMode.IgnoreSchema);

                foreach (CallLogDataSet.CallLogRow r in callLogSet.CallLog)
                {
                    // The stored call type is cast to the enum without a check, so an unknown
                    // number becomes a CallType value with no named member. The row time also
                    // passes through the UTC-to-local conversion in CallItem.
                    CallItem contact = new CallItem(owner, r.Number, r.Time, r.Duration, (CallType)r.CallType);
                    contact.Id = r.Id;
                    ListAdd(contact);
                    contact.AcceptChanges();
                }
            }
            return true;
        }


        public ICallItem Add(string number, DateTime time, TimeSpan duration, CallType calltype)
        {
            throw new NotSupportedException("Old BackupDevice is read Only");
        }

        /// <summary>
        /// Returns the first item with a matching id, or null if there is none.
        /// </summary>
        public ICallItem Find(int id)
        {
            ICallItem target = null;

            foreach (ICallItem item in this)
            {
                if (item.Id == id)
                {
                    target = item;
                    break;
                }
            }

            return target;
        }

        protected override bool OnSave(ZALRELIN.Device.AsyncTask task, object userState)
        {
            throw new NotSupportedException();
        }

        public override ZALRELIN.Device.MobileSyncSupports SyncSupports
        {
            get
            {
                return MobileSyncSupports.ReadSync;
            }
        }
    }
}
