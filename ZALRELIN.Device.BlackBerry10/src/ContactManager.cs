/*
 * Owns the contact account, group, contact and label lists of one BlackBerry10Device and
 * coordinates their loading. Load starts a LoadContactDBTask for the device when loading is
 * allowed. EnsureLoad waits on an ongoing load, or starts a new one, until the state is Loaded,
 * while Reset returns every list to None and empties it. OnLoadContacts records the outcome of a
 * load as Loaded or Failed and drops the task reference, and SyncVersion adds the three list
 * versions into one number.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    internal class ContactManager : IContactManager
    {
        private BlackBerry10Device device;
        private ContactList contacts;
        private ContactGroupList groups;
        private ContactAccountList accounts;
        private ContactPropertyLabelList labels;
        private SyncState syncState = SyncState.None;
        private IAsyncTask loadTask;
        private string unZipPath;
        public ContactManager(BlackBerry10Device device, string unZipPath)
        {
            this.device = device;
            this.unZipPath = unZipPath;
            // device is assigned first because the group list reads Device from this manager in
            // its constructor.
            accounts = new ContactAccountList(device);
            groups = new ContactGroupList(this);
            contacts = new ContactList(this, device);
            labels = new ContactPropertyLabelList();
        }

        #region IMobileReadSync Members

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return Load(100, null, completed, userState);
        }

        public IAsyncTask Load(int pageSize, SyncPageReadHandler pageCompleted, SyncCompletedHandler completed, object userState)
        {
            if (device.AllowLoadData)
            {
                // The task gets the device's Address rather than the unZipPath given to this
                // manager, together with the device version.
                LoadContactDBTask task = new LoadContactDBTask(this, device.Address, device.BBVersion, completed, userState);
                task.Start();
                return task;
            }
            // When loading is not allowed, an empty started AsyncTask comes back, reporting to
            // completed, and the state does not change.
            return new AsyncTask(completed, userState).Start(ExpectTaskState.Running);
        }
        #endregion

        #region IMobilePageReadSync Members

        public bool EnsureLoad()
        {
            bool ok = false;

            IAsyncTask task = loadTask;
            // Waits on the current load only while the state is Loading and a task is held; a
            // failed wait falls through to the checks below.
            if (syncState == SyncState.Loading && task != null)
            {
                ok = task.WaitDone();
                if (ok)
                {
                    return ok;
                }
            }

            // Any state other than Loaded, including Failed or a Loading state with no task held,
            // starts a fresh load and waits for it.
            if (syncState != SyncState.Loaded)
            {
                return this.Load(null, null).WaitDone();
            }

            // Returns true when the state was already Loaded and no wait happened.
            return true;
        }

        #endregion

        internal void Reset()
        {
            this.syncState = SyncState.None;
            this.contacts.SyncState = SyncState.None;
            this.accounts.SyncState = SyncState.None;
            this.groups.SyncState = SyncState.None;
            // accounts is a plain List, so it is emptied with Clear, while the DataItemList-based
            // groups and contacts use ListClear.
            this.accounts.Clear();
            this.groups.ListClear();
            
            this.contacts.ListClear();
        }

        private void OnLoadContacts(object sender, SyncCompletedEventArgs args)
        {
            // The task reference is dropped before the state changes, so EnsureLoad will not wait
            // on a finished task.
            loadTask = null;
            if (args.Result == SyncResult.OK)
            {
                syncState = SyncState.Loaded;
            }
            else
            {
                syncState = SyncState.Failed;
            }
        }

        #region IMobileResManager

        public IAsyncTask ClearAll(SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IMobileSync Members

        /// <summary>
        /// Exposes the device so that child lists such as ContactGroupList can reach it.
        /// </summary>
        public BlackBerry10Device Device
        {
            get { return device; }
        }
        public SyncState SyncState
        {
            get
            {
                return syncState;
            }
            set
            {
                syncState = value;
            }
        }

        public int SyncVersion
        {
            get
            {
                // The group and contact lists are cast to DataItemListInternal to read their
                // versions. For example, an account version of 0, a group version of 3 and a
                // contact version of 5 give 8.
                return this.accounts.SyncVersion + ((DataItemListInternal)this.groups).SyncVersion + ((DataItemListInternal)this.contacts).SyncVersion;
            }
        }

        #endregion

        #region IMobileReadSync Members

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Synchronous | MobileSyncSupports.Asynchronous; }
        }

        #endregion

        public ContactCapacitabilities Capacitabibities
        {
            get
            {
                // Save and RemoveAll are not offered, as ClearAll, PrepareSave and the list Save
                // methods throw.
                return ContactCapacitabilities.Account |
                    ContactCapacitabilities.Group |
                    ContactCapacitabilities.FindByNumber;
            }
        }

        #region IContactManager Members

        /// <summary>
        /// Each list is exposed twice, once typed and once through IContactManager, and both return
        /// the same instance.
        /// </summary>
        IContactAccountList IContactManager.Accounts
        {
            get { return this.accounts; }
        }

        public ContactAccountList Accounts
        {
            get { return this.accounts; }
        }

        public ContactGroupList Groups
        {
            get { return this.groups; }
        }

        IContactGroupList IContactManager.Groups
        {
            get { return this.groups; }
        }

        public ContactList Contacts
        {
            get { return this.contacts; }
        }

        IContactList IContactManager.Contacts
        {
            get { return this.contacts; }
        }

        public ContactPropertyLabelList Labels
        {
            get { return this.labels; }
        }

        IContactPropertyLabelList IContactManager.Labels
        {
            get { return this.labels; }
        }

        #endregion

    }
}
