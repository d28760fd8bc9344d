namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactOrganizationPropertyList : ContactPropertyList<ContactProperty, IOrganizationProperty>, IContactOrganizationPropertyList
    {
        public ContactOrganizationPropertyList(Contact contact, ContactPropertyKind kind)
            : base(contact, kind)
        {
        }

        public IOrganizationProperty Add(string name)
        {
            return this.AddProperty(r => r.Name = name);
        }

        public IOrganizationProperty Add(int labelId)
        {
            return this.Add(labelId.ToString());
        }

        public IOrganizationProperty Add(string name, string company, string title)
        {
            return this.AddProperty(r => { r.Name = name; r.Company = company; r.Title = title; });
        }

        public IOrganizationProperty Add(int labelId, string company, string title)
        {
            return this.Add(labelId.ToString(), company, title);
        }
    }
}
