namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactIMPropertyList : ContactPropertyList<ContactProperty, IContactIMProperty>, IContactIMPropertyList
    {
        public ContactIMPropertyList(Contact contact, ContactPropertyKind kind)
            : base(contact, kind)
        {
        }

        public IContactIMProperty Add(string name)
        {
            return this.AddProperty(r => r.Name = name);
        }

        public IContactIMProperty Add(int labelId)
        {
            return this.Add(labelId.ToString());
        }

        public IContactIMProperty Add(string name, string value)
        {
            return this.AddProperty(r => { r.Name = name; r.Value = value; });
        }

        public IContactIMProperty Add(int labelId, string value)
        {
            return this.Add(labelId.ToString(), value);
        }
    }
}
