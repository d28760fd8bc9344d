/*
 * Coordinates the contact lists of a backup device: contacts, groups, accounts and property
 * labels, each built with this manager as owner. Load clears the lists and gathers the account,
 * label and contact load tasks under one MultiAsyncTask, whose completion handler OnLoaded records
 * the overall sync state. ClearAll empties everything synchronously, swaps in a new label list and
 * raises SyncVersion. Only load and clear are declared as supported.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class ContactManager : IContactManager, IMobileResManager, IMobileReadSync
    {
        private QuavilorBackupDevice device;
        private ContactList contactList;
        private ContactGroupList groupList;
        private ContactAccountList accountList;
        private ContactPropertyLabelList labelList;
        /// <summary>
        /// Holds its default value until a load finishes or ClearAll runs; after that it is
        /// Synchronized, or Failed if the load did not succeed.
        /// </summary>
        private SyncState syncState;
        /// <summary>
        /// Raised only by ClearAll; a load leaves it unchanged.
        /// </summary>
        private int syncVersion;

        public ContactManager(QuavilorBackupDevice device)
        {
            this.device = device;
            this.contactList = new ContactList(this);
            this.groupList = new ContactGroupList(this);
            this.accountList = new ContactAccountList(this);
            this.labelList = new ContactPropertyLabelList(this);
        }
        public IContactList Contacts
        {
            get { return this.contactList; }
        }

        public IContactGroupList Groups
        {
            get { return this.groupList; }
        }

        public IContactAccountList Accounts
        {
            get { return this.accountList; }
        }

        public IContactPropertyLabelList Labels
        {
            get { return this.labelList; }
        }

        public ContactCapacitabilities Capacitabibities
        {
            get { return ContactCapacitabilities.All; }
        }

        /// <summary>
        /// The lists are cleared before loading so a reload does not pile entries on top of old
        /// ones. Labels are not rebuilt here, unlike in ClearAll.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            this.accountList.Clear();
            this.contactList.ListClear();
            this.groupList.ListClear();

            // OnLoaded and the caller's callback are both handed to the task, which collects the
            // three list loads added below.
            MultiAsyncTask task = new MultiAsyncTask(this.OnLoaded, callback, null, userState);
            task.Add(this.accountList.GetLoadTask(null, null));
            task.Add(this.labelList.GetLoadTask(null, null));
            task.Add(this.contactList.GetLoadTask(null, null));

            // Started before returning, so the caller receives a task that is already under way.
            task.Start();

            return task;
        }

        private void OnLoaded(object sender, SyncCompletedEventArgs e)
        {
            // Any result other than Succeed counts as Failed.
            if (e.Result == SyncResult.Succeed)
            {
                this.syncState = SyncState.Synchronized;
            }
            else
            {
                this.syncState = SyncState.Failed;
            }
        }

        public IAsyncTask ClearAll(SyncCompletedHandler callback, object userState)
        {
            this.accountList.Clear();
            this.contactList.ListClear();
            this.groupList.ListClear();
            // A fresh label list replaces the old one instead of being cleared.
            this.labelList = new ContactPropertyLabelList(this);
            this.syncState = SyncState.Synchronized;
            this.syncVersion++;

            // All the work is done before this line, and the task only carries the outcome to the
            // callback.
            return new DummyAsyncTask(true, callback, userState);
        }

        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }


        #region IMobileResManager Members

        public QuavilorBackupDevice Device
        {
            get { return this.device; }
        }

        #endregion

        #region IMobileReadSync Members

        public SyncState SyncState
        {
            get { return this.syncState; }
        }

        public int SyncVersion
        {
            get { return this.syncVersion; }
        }

        #endregion

        #region IMobileSync Members

        public MobileSyncSupports SyncSupports
        {
            // Only load and clear are declared, and PrepareSave throws NotSupportedException.
            get { return MobileSyncSupports.Load | MobileSyncSupports.Clear; }
        }

        #endregion

    }
}
