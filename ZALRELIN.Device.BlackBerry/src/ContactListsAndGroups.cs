/*
 * Loads contacts and contact groups from the device file manager into in-memory lists and hands
 * out ids for new items. ContactList.OnLoad rebuilds the contact list from stored contact records.
 * Only while the owner has no accounts does it also fill the owner's group list and register one
 * local account. ContactGroupList can load the same group records into its own list. Group
 * membership is not stored on the group; ContactGroup.Members works it out from each contact's
 * group references every time it is read. Saving does nothing and reports success.
 */
using ZALRELIN.Common;
using ZALRELIN.Device.BlackBerry.Serialization;

namespace ZALRELIN.Device.BlackBerry
{
    using System.Collections.Generic;

    using ZALRELIN.Device.Base;

    class ContactList : ReadWriteSyncItemList<Contact, IContact>, IContactList
    {
        const string ContactListName = "Contacts.list";

        ContactManager owner;

        int maxId;

        #region Constructors

        public ContactList(ContactManager owner)
        {
            this.owner = owner;
        }

        #endregion

        #region Data

        /// <summary>
        /// Clears and reloads every time, so a second load does not duplicate contacts; groups
        /// and the account are added to the owner's lists only while it has no account, so a
        /// second load does not add them again.
        /// </summary>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            this.ListClear();
            var contactRecords = this.owner.Device.FileManager.LoadContent<ContactRecord>();
            if (contactRecords != null)
            {
                foreach (var r in contactRecords)
                {
                    var contact = new Contact(owner, r);
                    this.ListAdd(contact);
                    contact.AcceptChanges();
                }
            }

            // This check is what makes the group and account setup below run only once. The
            // account added at the end of this method is what raises Count on later loads.
            if (this.owner.Accounts.Count > 0)
                return true;

            // A null result is treated as an empty set of group records.
            var groupRecords = this.owner.Device.FileManager.LoadContent<ContactGroupRecord>();
            foreach (var r in groupRecords ?? new ContactGroupRecord[0])
            {
                var group = new ContactGroup(owner, r);
                // Every group loaded here is tagged with the same name as the local account
                // created below, with "BlackBerry" as its account type.
                group.AccountName = "BlackBerry";
                group.AccountType = "BlackBerry";
                this.owner.Groups.Add(group);    
                group.AcceptChanges();
            }

            // The account is added after the groups, so if group loading throws, no account exists
            // and a later load tries the setup again.
            var acc = new ContactAccount("BlackBerry", "Local", AccountKind.Phone, true);
            this.owner.Accounts.Add(acc);

            return true;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return true;
        }

        /// <summary>
        /// Ids are handed out from maxId, which is first raised to the highest id in the list, so
        /// new ids do not equal ids of loaded contacts.
        /// </summary>
        public Contact Add()
        {
            // Example: for loaded ids 3, 7 and 5 with maxId at 0, the scan raises maxId to 7 and
            // the new contact gets 8. maxId is only ever raised, so ids freed by removing items
            // are not handed out again.
            using (var enumerator = this.GetEnumerator())
                while (enumerator.MoveNext())
                    if (enumerator.Current.Id > maxId)
                        maxId = enumerator.Current.Id;
            var c = new Contact(owner);
            c.Id = ++maxId;
            this.Add(c);
            return c;
        }

        IContact IContactList.Add()
        {
            return this.Add();
        }
		
        /// <summary>
        /// The names are set after the contact is already in the list with its new id.
        /// </summary>
        public IContact Add(string givenName, string middleName, string familyName)
        {
            var c = this.Add();
            c.GivenName = givenName;
            c.MiddleName = middleName;
            c.FamilyName = familyName;
            return c;
        }

        /// <summary>
        /// Linear scan that returns the first contact with this id, or null when none has it.
        /// </summary>
        public IContact Find(int id)
        {
            using (var enumerator = this.GetEnumerator())
                while (enumerator.MoveNext())
                    if (enumerator.Current.Id == id)
                        return enumerator.Current;
            return null;
        }

        /// <summary>
        /// Contacts are checked in list order, and each contact's numbers in their order. When
        /// several contacts share a number that PhoneNumberUtils.compare accepts, the earliest
        /// listed contact is returned.
        /// </summary>
        public IContact FindByNumber(string number)
        {
            using (var enumerator = this.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var c = (Contact)enumerator.Current;
                    foreach (var value in c.PhoneNumbers)
                    {
                        if (PhoneNumberUtils.compare(value.Value, number, false))
                        {
                            return c;
                        }
                    }
                }
            }
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Loads group records on its own and gives new groups ids the same way ContactList gives them
    /// to contacts.
    /// </summary>
    class ContactGroupList : ReadWriteSyncItemList<ContactGroup, IContactGroup>, IContactGroupList
    {
        ContactManager owner;
        int maxId;

        #region Constructors

        public ContactGroupList(ContactManager owner)
        {
            this.owner = owner;
        }

        #endregion

        #region Data

        /// <summary>
        /// Clears before loading, so loading twice does not double the groups; a null record array
        /// loads no groups.
        /// </summary>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            this.ListClear();
            var records = this.owner.Device.FileManager.LoadContent<ContactGroupRecord>();
            for (int i = 0; records != null && i < records.Length; i++)
            {
                ContactGroupRecord r = records[i];
                var group = new ContactGroup(owner, r);
                this.ListAdd(group);
                group.AcceptChanges();
            }
            return true;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return true;
        }

        /// <summary>
        /// Same id rule as ContactList.Add: counting continues from the highest id in the list.
        /// </summary>
        public IContactGroup Add()
        {
            using (var enumerator = this.GetEnumerator())
                while (enumerator.MoveNext())
                    if (enumerator.Current.Id > maxId)
                        maxId = enumerator.Current.Id;
            var c = new ContactGroup(owner);
            c.Id = ++maxId;
            this.Add(c);
            return c;
        }

        public IContactGroup Add(string name)
        {
            IContactGroup g = this.Add();
            g.Name = name;
            return g;
        }

        public IContactGroup Find(int id)
        {
            using (var enumerator = this.GetEnumerator())
                while (enumerator.MoveNext())
                    if (enumerator.Current.Id == id)
                        return enumerator.Current;
            return null;
        }

        /// <summary>
        /// String == compares ordinally and is case-sensitive, unlike the case-insensitive name
        /// matching used for accounts and labels.
        /// </summary>
        public IContactGroup Find(string name)
        {
            using (var enumerator = this.GetEnumerator())
                while (enumerator.MoveNext())
                    if (enumerator.Current.Name == name)
                        return enumerator.Current;
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Name, Note, Id and both account fields read and write the wrapped record directly, so
    /// setting them changes the record itself. MemberCount lives only on this object and is not
    /// derived from Members.
    /// </summary>
    class ContactGroup : DeviceObject<ContactGroupRecord>, IContactGroup
    {
        ContactManager owner;

        int memberCount;

        #region Constructors

        public ContactGroup(ContactManager owner)
        {
            this.owner = owner;
        }

        public ContactGroup(ContactManager owner, ContactGroupRecord record)
            : this(owner)
        {
            this.Record = record;
        }

        #endregion

        #region Properties

        public string Name { get { return this.Record.Name; } set { this.Record.Name = value; } }

        public string Note { get { return this.Record.Note; } set { this.Record.Note = value; } }

        public int MemberCount { get { return this.memberCount; } set { this.memberCount = value; } }

        /// <summary>
        /// Built anew on each read by scanning every contact of the owner and every group reference
        /// of each contact. The break adds a contact once even if it refers to this group more than
        /// once. The returned list is a new one, so adding to it or removing from it changes no
        /// membership.
        /// </summary>
        public ICollection<IContact> Members
        {
            get
            {
                int groupId = this.Id;
                var members = new List<IContact>();
                foreach (Contact contact in this.owner.Contacts)
                {
                    foreach (var group in contact.Groups)
                    {
                        if (group.GroupId == groupId)
                        {
                            members.Add(contact);
                            break;
                        }
                    }
                }
                return members;
            }
        }

        public int Id
        {
            get { return this.Record.Id; }
            set { this.Record.Id = value; }
        }

        public string AccountName
        {
            get { return this.Record.AccountName; }
            set { this.Record.AccountName = value; }
        }

        public string AccountType
        {
            get { return this.Record.AccountType; }
            set { this.Record.AccountType = value; }
        }
        #endregion
    }
}
