using System;
using ZALRELIN.Common;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactList : ArchiveList<Contact, IContact, ContactRecord>, IContactList
    {
        private readonly ContactManager manager;

        public ContactList(ContactManager manager)
            : base(manager.Device, "Contacts.xml")
        {
            this.manager = manager;
        }

        public IContact Add()
        {
            ContactRecord record = this.NewRecord();
            record.CreateTime = record.ModifiedTime = DateTime.Now;
            return this.AddNew(record);
        }

        public IContact Add(string givenName, string middleName, string familyName)
        {
            IContact contact = this.Add();
            contact.GivenName = givenName;
            contact.MiddleName = middleName;
            contact.FamilyName = familyName;
            return contact;
        }

        public IContact Find(int id)
        {
            return this.FindItem(id);
        }

        public IContact FindByNumber(string number)
        {
            foreach (IContact contact in this)
            {
                foreach (IContactNormalProperty phone in contact.PhoneNumbers)
                {
                    if (PhoneNumberUtils.compare(phone.Value, number))
                    {
                        return contact;
                    }
                }
            }
            return null;
        }

        protected override Contact CreateItem(ContactRecord record)
        {
            return new Contact(this.manager, this, record);
        }
    }
}
