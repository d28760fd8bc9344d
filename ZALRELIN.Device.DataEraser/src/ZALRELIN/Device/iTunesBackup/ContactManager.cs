namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The address book of the backup: its groups, then its people.</summary>
    internal class ContactManager : IContactManager, IMobileWayReadSync
    {
        private readonly ContactList contacts;
        private readonly ContactGroupList groups;

        public ContactManager(iTunesBackupDevice device)
        {
            this.contacts = new ContactList(device);
            this.groups = new ContactGroupList(device);
        }

        public IContactList Contacts
        {
            get { return this.contacts; }
        }

        public ContactGroupList Groups
        {
            get { return this.groups; }
        }

        IContactGroupList IContactManager.Groups
        {
            get { return this.groups; }
        }

        public IContactAccountList Accounts
        {
            get { return null; }
        }

        public IContactPropertyLabelList Labels
        {
            get { return null; }
        }

        public ContactCapacitabilities Capacitabibities
        {
            get { return ContactCapacitabilities.Group | ContactCapacitabilities.FindByNumber; }
        }

        public SyncState SyncState
        {
            get { return this.contacts.SyncState; }
        }

        public MobileSyncSupports SyncSupports
        {
            get { return this.contacts.SyncSupports; }
        }

        public int SyncVersion
        {
            get { return this.contacts.SyncVersion; }
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask((t, s) => t.ExecuteTask(this.groups.Load(null, null)) && t.ExecuteTask(this.contacts.Load(null, null)), null, completed, userState);
            task.Start();
            return task;
        }

        public IAsyncTask Load(SyncLoadKind kind, MobileResLoadWay way, SyncCompletedHandler completed, object userState)
        {
            return this.Load(completed, userState);
        }
    }
}
