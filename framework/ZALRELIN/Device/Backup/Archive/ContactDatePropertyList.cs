namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactDatePropertyList : ContactPropertyList<ContactProperty, IContactDateProperty>, IContactDatePropertyList
    {
        public ContactDatePropertyList(Contact contact, ContactPropertyKind kind)
            : base(contact, kind)
        {
        }

        public IContactDateProperty Add(string name)
        {
            return this.AddProperty(r => r.Name = name);
        }

        public IContactDateProperty Add(int labelId)
        {
            return this.Add(labelId.ToString());
        }

        public IContactDateProperty Add(string name, System.DateTime value)
        {
            return this.AddProperty(r => { r.Name = name; r.Date = value; });
        }

        public IContactDateProperty Add(int labelId, System.DateTime value)
        {
            return this.Add(labelId.ToString(), value);
        }
    }
}
