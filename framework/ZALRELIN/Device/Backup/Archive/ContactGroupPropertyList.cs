namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactGroupPropertyList : ContactPropertyList<ContactProperty, IContactGroupProperty>, IContactGroupPropertyList
    {
        public ContactGroupPropertyList(Contact contact, ContactPropertyKind kind)
            : base(contact, kind)
        {
        }

        public IContactGroupProperty Add(int groupid)
        {
            return this.AddProperty(r => r.GroupId = groupid);
        }

        public bool Contains(int groupid)
        {
            foreach (IContactGroupProperty item in this)
            {
                if (item.GroupId == groupid)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
