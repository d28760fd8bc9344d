using System;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactGroupList : ArchiveList<ContactGroup, IContactGroup, ContactGroupRecord>, IContactGroupList
    {
        public ContactGroupList(ArchiveDevice device)
            : base(device, "ContactGroups.xml")
        {
        }

        public IContactGroup Add()
        {
            return this.AddNew(this.NewRecord());
        }

        public IContactGroup Add(string name)
        {
            IContactGroup group = this.Add();
            group.Name = name;
            return group;
        }

        /// <summary>Adds a group of another device as a new group of this one.</summary>
        public void Add(IContactGroup group)
        {
            IContactGroup added = this.Add(group.Name);
            added.AccountName = group.AccountName;
            added.AccountType = group.AccountType;
        }

        public IContactGroup Find(int id)
        {
            return this.FindItem(id);
        }

        public IContactGroup Find(string name)
        {
            foreach (IContactGroup group in this)
            {
                if (string.Equals(group.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return group;
                }
            }
            return null;
        }

        protected override ContactGroup CreateItem(ContactGroupRecord record)
        {
            return new ContactGroup(this, record);
        }
    }
}
