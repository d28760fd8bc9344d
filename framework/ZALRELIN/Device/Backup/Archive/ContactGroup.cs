namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactGroup : ArchiveItem<ContactGroupRecord>, IContactGroup
    {
        public ContactGroup(IArchiveStore store, ContactGroupRecord record)
            : base(store, record)
        {
        }

        public string Name
        {
            get { return this.Record.Name; }
            set { this.Record.Name = value; }
        }

        public string AccountName
        {
            get { return this.Record.AccountName; }
            set { this.Record.AccountName = value; }
        }

        public string AccountType
        {
            get { return this.Record.AccountType; }
            set { this.Record.AccountType = value; }
        }
    }
}
