namespace ZALRELIN.Device.iTunesBackup
{
    internal class ContactGroupProperty : DataItem<ContactGroupPropertyRecord>, IContactGroupProperty
    {
        public ContactGroupProperty(ContactGroupPropertyRecord record)
            : base(record)
        {
        }

        public int Id
        {
            get { return this.Record.Id; }
            set { this.Record.Id = value; }
        }

        public int GroupId
        {
            get { return this.Record.GroupId; }
            set { this.Record.GroupId = value; }
        }

        public string Name
        {
            get { return this.Record.Name; }
        }
    }
}
