/*
 * Serves contacts, groups, accounts and property labels from a backup folder. ContactManager owns
 * the four lists and passes itself to each one. Load starts one combined task over their load
 * tasks and records full or partial success in SyncState, while ClearAll empties all four lists at
 * once. DataContext reads Contact.contact from the device folder on first use and keeps the
 * dataset for later reads. Saving throws, because the store is read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    /// <summary>
    /// Read Only Contact Manager
    /// </summary>
    class ContactManager : IContactManager
    {
        public const string ContactManagerName = "Contact.contact";

        private BackupDevice device;
        private ContactList contactList;
        private ContactGroupList groupList;
        private ContactAccountList accountList;
        private ContactPropertyLabelList labelList;

        private Data.ContactsDataSet dataContext;

        private SyncState syncState;
        private int syncVersion;

        public ContactManager(BackupDevice device)
        {
            this.device = device;
            this.contactList = new ContactList(this);
            this.groupList = new ContactGroupList(this);
            this.accountList = new ContactAccountList(this);
            this.labelList = new ContactPropertyLabelList(this);
        }

        #region IContactManager Members

        public IContactList Contacts
        {
            get { return contactList; }
        }

        public IContactGroupList Groups
        {
            get { return groupList; }
        }

        public IContactAccountList Accounts
        {
            get { return accountList; }
        }

        public IContactPropertyLabelList Labels
        {
            get { return this.labelList; }
        }

        public ContactCapacitabilities Capacitabibities
        {
            get
            {
                //all contact operations are supported in backupdevice
                return ContactCapacitabilities.Normal; 
            }
        }

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            // OnLoaded runs when the combined task completes and sets SyncState from its overall
            // result.
            MultiAsyncTask task = new MultiAsyncTask(OnLoaded, callback, null, userState);
            // The load tasks are added in the order accounts, groups, labels, contacts. Each is
            // created with no callback of its own, so only the combined task reports back to the
            // caller.
            task.Add((accountList as ReadSyncList<IContactAccount>).GetLoadTask(null, null));
            task.Add((groupList as ReadSyncDataItemList<ContactGroup, IContactGroup>).GetLoadTask(null, null));
            task.Add((labelList as ReadSyncList<IContactPropertyLabel>).GetLoadTask(null, null));
            task.Add((contactList as ReadSyncDataItemList<Contact, IContact>).GetLoadTask(null, null));
            task.Start();
            return task;
        }

        private void OnLoaded(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            // Any result other than Success leaves the state Half.
            if (e.Result == ZALRELIN.Device.SyncResult.Success)
                syncState = SyncState.ReAssembled;
            else
                syncState = SyncState.Half;
        }

        public IAsyncTask ClearAll(ZALRELIN.Device.SyncCompletedHandler callback, object userState)
        {
            (accountList as List<IContactAccount>).Clear();
            (contactList as DataItemList<Contact, IContact>).ListClear();
            (groupList as DataItemList<ContactGroup, IContactGroup>).ListClear();
            (labelList as List<IContactPropertyLabel>).Clear();
            // After clearing, the state is ReAssembled, the same state a successful load sets.
            syncState = SyncState.ReAssembled;
            // SyncVersion goes up by one per ClearAll call, for example from 0 to 1 after the
            // first call; Load does not change it.
            syncVersion++;
            // The lists are already empty by the time this task is returned, so the callback
            // reports an outcome for work that is already finished.
            return new DummyAsyncTask(true, callback, userState);
        }

        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
        {
            throw new InvalidOperationException("Old BackupDevice is read Only");
        }

        #endregion

        internal ContactsDataSet DataContext
        {
            get
            {
                // A cached dataset is returned without reading the disk again.
                if (dataContext == null)
                {
                    string filepath = Path.Combine(device.Path, ContactManagerName);
                    // If the file is missing, nothing is cached and null is returned, so the next
                    // access checks for the file again.
                    if (File.Exists(filepath))
                    {
                        dataContext = new ContactsDataSet();
                        dataContext.ReadXml(filepath, System.Data.XmlReadMode.IgnoreSchema);
                    }
                }
                return dataContext;
            }
        }

        public BackupDevice Device
        {
            get
            {
                return device;
            }
        }

        public SyncState SyncState
        {
            get { return this.syncState; }
        }

        public int SyncVersion
        {
            get { return syncVersion; }
        }

        #region IMobileResManager Members

        public MobileSyncSupports SyncSupports
        {
            // The contact store reports one-way sync support, matching the read-only behaviour of
            // PrepareSave.
            get { return MobileSyncSupports.OneWaySyncMask; }
        }

        #endregion
    }
}
