namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The groups a contact of the backup is a member of.</summary>
    internal class ContactGroupPropertyList : DataItemList<ContactGroupProperty, IContactGroupProperty>, IContactGroupPropertyList
    {
        public IContactGroupProperty Add(int groupid)
        {
            ContactGroupProperty group = new ContactGroupProperty(new ContactGroupPropertyRecord { Id = groupid, GroupId = groupid });
            this.Add(group);
            return group;
        }

        public IContactGroupProperty Add()
        {
            return this.Add(0);
        }

        public bool Contains(int groupid)
        {
            return this.Find(groupid) != null;
        }

        public IContactGroupProperty Find(int id)
        {
            foreach (ContactGroupProperty group in this)
            {
                if (group.GroupId == id)
                {
                    return group;
                }
            }
            return null;
        }
    }
}
