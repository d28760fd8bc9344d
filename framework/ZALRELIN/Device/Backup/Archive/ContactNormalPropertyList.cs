namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactNormalPropertyList : ContactPropertyList<ContactProperty, IContactNormalProperty>, IContactNormalPropertyList
    {
        public ContactNormalPropertyList(Contact contact, ContactPropertyKind kind)
            : base(contact, kind)
        {
        }

        public IContactNormalProperty Add(string name)
        {
            return this.AddProperty(r => r.Name = name);
        }

        public IContactNormalProperty Add(int labelId)
        {
            return this.Add(labelId.ToString());
        }

        public IContactNormalProperty Add(string name, string value)
        {
            return this.AddProperty(r => { r.Name = name; r.Value = value; });
        }

        public IContactNormalProperty Add(int labelId, string value)
        {
            return this.Add(labelId.ToString(), value);
        }
    }
}
