namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactStringPropertyList : ContactPropertyList<ContactProperty, IContactStringProperty>, IContactStringPropertyList
    {
        public ContactStringPropertyList(Contact contact, ContactPropertyKind kind)
            : base(contact, kind)
        {
        }

        public IContactStringProperty Add(string value)
        {
            return this.AddProperty(r => r.Value = value);
        }
    }
}
