using System;
using System.Data.SQLite;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The people of the backup's AddressBook.sqlitedb, with their phone numbers and groups.</summary>
    internal class ContactList : BackupDBList<Contact, IContact>, IContactList
    {
        public ContactList(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get { return this.Device.BackupDirectoryInfo.ContactDBFullPath; }
        }

        public IContact Find(int id)
        {
            foreach (Contact contact in this)
            {
                if (contact.Id == id)
                {
                    return contact;
                }
            }
            return null;
        }

        public IContact FindByNumber(string number)
        {
            foreach (Contact contact in this)
            {
                if (contact.Record.Numbers.Contains(number))
                {
                    return contact;
                }
            }
            return null;
        }

        /// <summary>A backup is not written contact by contact.</summary>
        public IContact Add()
        {
            throw new NotSupportedException();
        }

        public IContact Add(string givenName, string middleName, string familyName)
        {
            throw new NotSupportedException();
        }

        protected override void Read(SqliteHelper db)
        {
            foreach (ContactRecord record in db.ExecuteDataList<ContactRecord>(
                "select ROWID as Id, First, Middle, Last, Prefix, Suffix, Organization, ifnull(StoreID, 0) as StoreId, " +
                "CreationDate, ModificationDate from ABPerson order by ROWID"))
            {
                SQLiteParameter id = new SQLiteParameter("@id", record.Id);
                // Property 3 of ABMultiValue is a phone number.
                record.Numbers.AddRange(db.ExecuteList<string>("select value from ABMultiValue where record_id = @id and property = 3", id));
                Contact contact = new Contact(record);
                foreach (ContactGroupPropertyRecord group in db.ExecuteDataList<ContactGroupPropertyRecord>(
                    "select m.group_id as Id, m.group_id as GroupId, g.Name as Name from ABGroupMembers m join ABGroup g on g.ROWID = m.group_id where m.member_id = @id",
                    new SQLiteParameter("@id", record.Id)))
                {
                    contact.Groups.ListAdd(new ContactGroupProperty(group));
                }
                this.ListAdd(contact);
            }
        }
    }
}
