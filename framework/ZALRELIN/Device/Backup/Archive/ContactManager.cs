namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactManager : ArchiveManager, IContactManager
    {
        private readonly ContactList contacts;
        private readonly ContactGroupList groups;
        private readonly ContactAccountList accounts;
        private readonly ContactLabelList labels;

        public ContactManager(ArchiveDevice device)
            : base(device)
        {
            this.contacts = new ContactList(this);
            this.groups = new ContactGroupList(device);
            this.accounts = new ContactAccountList(device);
            this.labels = new ContactLabelList(device);
        }

        public IContactList Contacts
        {
            get { return this.contacts; }
        }

        public IContactGroupList Groups
        {
            get { return this.groups; }
        }

        public IContactAccountList Accounts
        {
            get { return this.accounts; }
        }

        public IContactPropertyLabelList Labels
        {
            get { return this.labels; }
        }

        public ContactCapacitabilities Capacitabibities
        {
            get { return ContactCapacitabilities.All; }
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return LoadAll(task, this.labels, this.accounts, this.groups, this.contacts);
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return SaveAll(task, this.labels, this.accounts, this.groups, this.contacts);
        }

        /// <summary>Takes out the contacts and their groups; the accounts and labels stay.</summary>
        protected override bool OnClear(AsyncTask task, object userState)
        {
            return this.contacts.Erase() && this.groups.Erase();
        }
    }
}
