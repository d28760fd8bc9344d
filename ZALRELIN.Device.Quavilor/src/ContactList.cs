/*
 * Loads the device phonebook from XML read through the device file manager, choosing the Kies3
 * schema or the older one by the device's version. Each phonebook item becomes a ContactRecord and
 * a Contact in this list, with its group ids taken from the match list by record id. Group items
 * go into the manager's group list, and each sync account goes into its account list. maxId
 * follows the highest loaded id so that later Add calls give unused ids, and saving does no work
 * and reports success.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using ZALRELIN.Common;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Quavilor.Serialization;
using ZALRELIN.Device.Quavilor.Serialization.Serializaiton3;

namespace ZALRELIN.Device.Quavilor
{
    /// <summary>
    /// The owner links this list to the device, whose file manager supplies the data, and to the
    /// group and account lists that loading also fills.
    /// </summary>
    class ContactList : ReadWriteSyncItemList<Contact,IContact>,IContactList
    {
        private ContactManager owner;
        /// <summary>
        /// Highest contact id seen so far; it is raised for each loaded contact in ConstructContact
        /// and bumped by each Add.
        /// </summary>
        int maxId = 0;
        public ContactList(ContactManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Reads contacts first, then groups, then sync accounts. Any exception is traced and fails
        /// the load, leaving the list partly filled.
        /// </summary>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            try
            {
                // Both branches run the same steps; only the serialization classes differ between
                // the two formats.
                if(this.owner.Device.KiesVersion == KiesVersion.Kies3)
                {
                    Serialization.Serializaiton3.PhoneBookData pbData = this.owner.Device.FileManager.ParseXMLContent<Serialization.Serializaiton3.PhoneBookData>(ParseDecryptType.Contact);
                    // A null parse result loads nothing and still reports success.
                    if(pbData != null)
                    {
                        foreach(ContactStoreItem item in pbData.dataList.Datas)
                        {
                            this.ConstructContact(pbData.matchList.Datas, item);
                        }
                        foreach(ContactGroupStoreItem grpItem in pbData.groupList.Datas)
                        {
                            this.ConstructGroup(grpItem);
                        }
                        // Unlike the data and group lists, the sync account list is optional in
                        // the parsed file and is skipped when absent.
                        if(pbData.syncAccountList != null)
                        {
                            foreach(SyncAccountInfo info in pbData.syncAccountList.Datas)
                            {
                                // Every backed-up sync account is added as a phone-kind account
                                // with the fixed type "Quavilor", one entry per list item, with no
                                // check for duplicates.
                                this.owner.Accounts.Add(new ContactAccount(info.Name, "Quavilor", AccountKind.Phone, true));
                            }
                        }
                    }
                }
                else
                {
                    Serialization.PhoneBookData pbData = this.owner.Device.FileManager.ParseXMLContent<Serialization.PhoneBookData>(ParseDecryptType.Contact);
                    if(pbData != null)
                    {
                        foreach(PhonebookItem item in pbData.dataList.Datas)
                        {
                            this.ConstructContact(pbData.matchList.Datas, item);
                        }
                        foreach(PhoneBookGroupItem grpItem in pbData.groupList.Datas)
                        {
                            this.ConstructGroup(grpItem);
                        }
                        if(pbData.syncAccountList != null)
                        {
                            foreach(SyncAccountInfo info in pbData.syncAccountList.Datas)
                            {
                                this.owner.Accounts.Add(new ContactAccount(info.Name, "Quavilor", AccountKind.Phone, true));
                            }
                        }
                    }
                }
            }
            catch(System.Exception exc)
            {
                // The trace carries only the exception message, and groups and accounts added
                // before the failure also stay in the manager's lists.
                System.Diagnostics.Trace.WriteLine("Conatact load failed" + exc.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Builds the group's record from the item and adds the group to the manager's group list
        /// under the record's id, which ContactGroupList.Add rescans before numbering a new group.
        /// </summary>
        private void ConstructGroup(PhoneBookGroupItem item)
        {
            ContactGroupRecord record = new ContactGroupRecord(item);
            this.owner.Groups.Add(new ContactGroup(this.owner, record));
        }
        /// <summary>
        /// Maps one phonebook item onto a ContactRecord section by section, then wraps it in a
        /// Contact and appends it. Every match entry is scanned for each item, so the work grows
        /// with contacts times matches.
        /// </summary>
        private void ConstructContact(GroupMacthItem[] macths, PhonebookItem item)
        {
            List<ContactRecord.GroupPropertyRecord> grpIds = new List<ContactRecord.GroupPropertyRecord>();
            foreach(GroupMacthItem macth in macths)
            {
                // A match entry links a phonebook id to a group id. A contact in groups 2 and 5
                // has two entries and ends up with two group properties, in match-list order.
                if(macth.PB_ID == item.RecordID)
                {
                    grpIds.Add(new ContactRecord.GroupPropertyRecord() { GroupId = macth.GROUP_ID});
                }
            }

            ContactRecord record = new ContactRecord();
            record.Groups = grpIds.ToArray();
            record.Id = item.RecordID;

            // An explicit account wins. Otherwise the first ';'-separated part of the sync account
            // name is used, so "alpha;beta" gives "alpha", and with neither present both fields
            // are the empty string. The same text fills both name and type.
            if(!string.IsNullOrEmpty(item.Account))
            {
                record.AccountName = item.Account;
                record.AccountType = item.Account;
            }
            else
            {
                string account = "";
                if(!string.IsNullOrEmpty(item.SyncAccountName))
                {
                    // Split returns the whole string as the first element when there is no ';'.
                    account = item.SyncAccountName.Split(new char[] { ';' })[0];
                }
                record.AccountName = account;
                record.AccountType = account;
            }
            record.GivenName = item.FirstName;
            record.MiddleName = item.MiddleName;
            record.FamilyName = item.LastName;
            record.FullName = item.DisplayName;
            record.Prefix = item.TitleName;
            record.Suffix = item.SuffixName;

            record.FamilyPronunciation = item.ReadingLastName;
            record.MiddlePronunciation = item.ReadingMiddleName;
            record.GivenPronunciation = item.ReadingFirstName;
            record.PictureData = item.PhotoDecode;

            #region emails
            // A missing list leaves Emails unset; the item's type string serves as both label name
            // and name.
            if(item.Email != null)
            {
                List<ContactRecord.NormalPropertyRecord> emails = new List<ContactRecord.NormalPropertyRecord>();
                foreach(NormalData nd in item.Email.Datas)
                {
                    ContactRecord.NormalPropertyRecord n = new ContactRecord.NormalPropertyRecord();
                    n.LabelName = nd.Type;
                    n.Name = nd.Type;
                    n.Value = nd.Value;
                    emails.Add(n);
                }
                record.Emails = emails.ToArray();
            }
            #endregion

            #region Numbers
            if(item.TelNum != null)
            {
                List<ContactRecord.NormalPropertyRecord> nums = new List<ContactRecord.NormalPropertyRecord>();
                foreach(TelNumbers tn in item.TelNum.Datas)
                {
                    // Numbers typed exactly "InternetPhone" (case-sensitive) are left out here and
                    // collected as SIP entries further down; all others become phone numbers.
                    if(tn.TelType != "InternetPhone")
                    {
                        ContactRecord.NormalPropertyRecord n = new ContactRecord.NormalPropertyRecord();
                        n.LabelName = tn.TelType;
                        n.Name = tn.TelType;
                        n.Value = tn.TelNum;
                        nums.Add(n);
                    }
                }
                record.PhoneNumbers = nums.ToArray();
            }
            #endregion

            #region IM
            if(item.Messenger != null)
            {
                List<ContactRecord.IMAddressPropertyRecord> ims = new List<ContactRecord.IMAddressPropertyRecord>();
                foreach(NormalData nd in item.Messenger.Datas)
                {
                    ContactRecord.IMAddressPropertyRecord n = new ContactRecord.IMAddressPropertyRecord();
                    n.LabelName = nd.Type;
                    n.Name = nd.Type;
                    // The messenger type also serves as the service provider.
                    n.ServiceProvider = nd.Type;
                    n.Value = nd.Value;
                    ims.Add(n);
                }
                record.IMAddresses = ims.ToArray();
            }
            #endregion

            #region Addresses
            if(item.Address != null)
            {
                List<ContactRecord.AddressPropertyRecord> adds = new List<ContactRecord.AddressPropertyRecord>();
                foreach(Addresses address in item.Address.Datas)
                {
                    ContactRecord.AddressPropertyRecord a = new ContactRecord.AddressPropertyRecord();
                    // Several fields share a source: Address, ExtendedData and Value all take
                    // AddrExt, and City and Province both take AddrRegion.
                    a.Address = address.AddrExt;
                    a.City = address.AddrRegion;
                    a.Country = address.AddrCountry;
                    a.ExtendedData = address.AddrExt;
                    a.LabelName = address.Type;
                    a.Name = address.Type;
                    a.POBox = address.AddrPobox;
                    a.PostalCode = address.AddrPostalCode;
                    a.Province = address.AddrRegion;
                    a.Street = address.AddrStreet;
                    // Because Address already holds AddrExt, an empty street always falls back to
                    // AddrExt; a street of "" with AddrExt "Unit 4" gives "Unit 4".
                    if(string.IsNullOrEmpty(a.Street))
                        a.Street = !string.IsNullOrEmpty(a.Address)?a.Address:address.AddrExt;
                    a.Value = address.AddrExt;
                    adds.Add(a);
                }
                record.Addresses = adds.ToArray();
            }
            #endregion

            #region Companies
            if(item.CompanyList != null)
            {
                List<ContactRecord.OrganizationPropertyRecord> orgs = new List<ContactRecord.OrganizationPropertyRecord>();
                foreach(Organization org in item.CompanyList.Datas)
                {
                    ContactRecord.OrganizationPropertyRecord o = new ContactRecord.OrganizationPropertyRecord();
                    o.Company = org.Name;
                    o.Department = org.Department;
                    o.Job = org.Position;
                    // Only the label name is set from the organization type; Name stays at its
                    // default.
                    o.LabelName = org.Type;
                    orgs.Add(o);
                }
                record.Organizations = orgs.ToArray();
            }
            #endregion

            #region websites
            if(item.Url != null)
            {
                List<ContactRecord.NormalPropertyRecord> urls = new List<ContactRecord.NormalPropertyRecord>();
                foreach(NormalData nd in item.Url.Datas)
                {
                    ContactRecord.NormalPropertyRecord n = new ContactRecord.NormalPropertyRecord();
                    n.Value = nd.Value;
                    n.LabelName = nd.Type;
                    n.Name = nd.Type;
                    urls.Add(n);
                }
                record.Websites = urls.ToArray();
            }
            #endregion

            #region nicknames
            // Nicknames and memos keep only their values; the type of each entry is dropped.
            if(item.NickNameList != null)
            {
                List<ContactRecord.StringPropertyRecord> nicks = new List<ContactRecord.StringPropertyRecord>();
                foreach(NormalData nd in item.NickNameList.Datas)
                {
                    ContactRecord.StringPropertyRecord n = new ContactRecord.StringPropertyRecord();
                    n.Value = nd.Value;
                    nicks.Add(n);
                }
                record.NickNames = nicks.ToArray();
            }
            #endregion

            #region memos
            if(item.MemoList != null)
            {
                List<ContactRecord.StringPropertyRecord> notes = new List<ContactRecord.StringPropertyRecord>();
                foreach(NormalData nd in item.MemoList.Datas)
                {
                    ContactRecord.StringPropertyRecord n = new ContactRecord.StringPropertyRecord();
                    n.Value = nd.Value;
                    notes.Add(n);
                }
                record.Notes = notes.ToArray();
            }
            #endregion

            #region SIPs
            // The number list is walked a second time, keeping only the "InternetPhone" entries
            // that the phone section skipped.
            if(item.TelNum != null)
            {
                List<ContactRecord.NormalPropertyRecord> nums = new List<ContactRecord.NormalPropertyRecord>();
                foreach(TelNumbers tn in item.TelNum.Datas)
                {
                    if(tn.TelType == "InternetPhone")
                    {
                        ContactRecord.NormalPropertyRecord n = new ContactRecord.NormalPropertyRecord();
                        n.LabelName = tn.TelType;
                        n.Name = tn.TelType;
                        n.Value = tn.TelNum;
                        nums.Add(n);
                    }
                }
                record.Sips = nums.ToArray();
            }
            #endregion

            #region dates
            // This list is always created, so Dates ends up as an array that is empty when the
            // item has no dates, while the sections above stay unset on missing input.
            List<ContactRecord.DatePropertyRecord> dates = new List<ContactRecord.DatePropertyRecord>();
            {
                if(!string.IsNullOrEmpty(item.Birthday))
                {
                    ContactRecord.DatePropertyRecord day = new ContactRecord.DatePropertyRecord();
                    day.Name = "Birthday";
                    // DateTime.Parse throws on text it cannot read; the exception reaches OnLoad's
                    // catch, which stops loading the remaining items and fails the load.
                    day.Value = DateTime.Parse(item.Birthday).ToLocalTime();
                    // ToLocalTime treats an unspecified parsed time as UTC, so "1990-05-01"
                    // becomes 08:00 on May 1 at UTC+8 but 19:00 on April 30 at UTC-5. A birthday
                    // whose local date equals DateTime.MinValue is dropped.
                    if(day.Value.Date != DateTime.MinValue)
                        dates.Add(day);
                }

                // Events and anniversaries are parsed the same way but added without the MinValue
                // check; events keep their own type as name, and anniversaries get a fixed name.
                if(item.EventList != null)
                    foreach(EventDay ed in item.EventList.Datas)
                    {
                        ContactRecord.DatePropertyRecord day = new ContactRecord.DatePropertyRecord();
                        day.Name = ed.Type;
                        day.Value = DateTime.Parse(ed.Date).ToLocalTime();
                        dates.Add(day);
                    }
                if(item.Anniversarys != null)
                    foreach(EventDay ed in item.Anniversarys.Datas)
                    {
                        ContactRecord.DatePropertyRecord day = new ContactRecord.DatePropertyRecord();
                        day.Name = "Anniversary";
                        day.Value = DateTime.Parse(ed.Date).ToLocalTime();
                        dates.Add(day);
                    }

                record.Dates = dates.ToArray();

                // The contact is built and appended only after every section has mapped, so an
                // exception earlier means this item is never added.
                Contact element = new Contact(this.owner, record);
                this.ListAdd(element);
                // With loaded ids 4, 12 and 9, maxId ends at 12 and the next Add gives 13; maxId
                // only ever rises.
                if(element.Id > maxId)
                    maxId = element.Id;
            }
            #endregion
        }



        protected override bool OnSave(AsyncTask task, object userState)
        {
            return true;
        }

        /// <summary>
        /// Ids come from maxId, which is raised past every loaded id, so a new contact gets an
        /// id no loaded contact uses.
        /// </summary>
        public Contact Add()
        {
            Contact contact = new Contact(this.owner);
            contact.Id = ++maxId;
            this.Add(contact);
            return contact;
        }


        #region IContactList Members

        IContact IContactList.Add()
        {
            return this.Add();
        }

        /// <summary>
        /// The names are assigned after the contact is already numbered and in the list.
        /// </summary>
        public IContact Add(string givenName, string middleName, string familyName)
        {
            Contact contact = this.Add();
            contact.GivenName = givenName;
            contact.MiddleName = middleName;
            contact.FamilyName = familyName;
            return contact;
        }

        /// <summary>
        /// Linear scan returning the first contact with that id, or null.
        /// </summary>
        public IContact Find(int id)
        {
            foreach(IContact ic in this)
            {
                if(ic.Id == id)
                    return ic;
            }
            return null;
        }

        /// <summary>
        /// Checks only PhoneNumbers, not SIP entries, and returns the first contact with any number
        /// that PhoneNumberUtils.compare accepts. Every item must be a Contact for the cast to
        /// hold.
        /// </summary>
        public IContact FindByNumber(string number)
        {
            foreach(IContact ic in this)
            {
                Contact c = (Contact)ic;
                foreach(IContactNormalProperty p in c.PhoneNumbers)
                {
                    if(PhoneNumberUtils.compare(p.Value, number, false))
                        return c;
                }
            }
            return null;
        }

        #endregion
    }
}
