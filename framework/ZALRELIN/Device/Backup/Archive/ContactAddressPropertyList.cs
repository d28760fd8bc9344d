namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactAddressPropertyList : ContactPropertyList<ContactProperty, IAddressProperty>, IContactAddressPropertyList
    {
        public ContactAddressPropertyList(Contact contact, ContactPropertyKind kind)
            : base(contact, kind)
        {
        }

        public IAddressProperty Add(string name)
        {
            return this.AddProperty(r => r.Name = name);
        }

        public IAddressProperty Add(int labelId)
        {
            return this.Add(labelId.ToString());
        }
    }
}
