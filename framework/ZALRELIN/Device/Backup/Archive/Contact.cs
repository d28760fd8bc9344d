using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// A contact. Its properties are kept in a list per kind and written with the contact; their
    /// changes are accepted or rejected with it.
    /// </summary>
    internal class Contact : ArchiveItem<ContactRecord>, IContact
    {
        private readonly ContactManager manager;
        private readonly ContactGroupPropertyList groups;
        private readonly ContactNormalPropertyList phoneNumbers;
        private readonly ContactNormalPropertyList emails;
        private readonly ContactIMPropertyList imAddresses;
        private readonly ContactAddressPropertyList addresses;
        private readonly ContactOrganizationPropertyList organizations;
        private readonly ContactNormalPropertyList websites;
        private readonly ContactStringPropertyList nickNames;
        private readonly ContactStringPropertyList notes;
        private readonly ContactDatePropertyList dates;
        private readonly ContactNormalPropertyList sips;
        private readonly IContactPropertyRecords[] lists;
        private int lastPropertyId;

        public Contact(ContactManager manager, IArchiveStore store, ContactRecord record)
            : base(store, record)
        {
            this.manager = manager;
            this.groups = new ContactGroupPropertyList(this, ContactPropertyKind.Group);
            this.phoneNumbers = new ContactNormalPropertyList(this, ContactPropertyKind.Phone);
            this.emails = new ContactNormalPropertyList(this, ContactPropertyKind.Email);
            this.imAddresses = new ContactIMPropertyList(this, ContactPropertyKind.IM);
            this.addresses = new ContactAddressPropertyList(this, ContactPropertyKind.Address);
            this.organizations = new ContactOrganizationPropertyList(this, ContactPropertyKind.Organization);
            this.websites = new ContactNormalPropertyList(this, ContactPropertyKind.Website);
            this.nickNames = new ContactStringPropertyList(this, ContactPropertyKind.NickName);
            this.notes = new ContactStringPropertyList(this, ContactPropertyKind.Note);
            this.dates = new ContactDatePropertyList(this, ContactPropertyKind.Date);
            this.sips = new ContactNormalPropertyList(this, ContactPropertyKind.Sip);
            // In the order of ContactPropertyKind.
            this.lists = new IContactPropertyRecords[]
            {
                this.phoneNumbers, this.emails, this.imAddresses, this.addresses, this.organizations, this.websites,
                this.nickNames, this.notes, this.dates, this.sips, this.groups,
            };
            foreach (ContactPropertyRecord property in record.Properties ?? new List<ContactPropertyRecord>())
            {
                this.lastPropertyId = Math.Max(this.lastPropertyId, property.Id);
                this.ListOf(property.Kind).Load(property);
            }
        }

        internal override ContactRecord SaveRecord
        {
            get
            {
                List<ContactPropertyRecord> properties = new List<ContactPropertyRecord>();
                foreach (IContactPropertyRecords list in this.lists)
                {
                    list.CollectRecords(properties);
                }
                this.Record.Properties = properties;
                return this.Record;
            }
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

        public string GivenName
        {
            get { return this.Record.GivenName; }
            set { this.Record.GivenName = value; }
        }

        public string MiddleName
        {
            get { return this.Record.MiddleName; }
            set { this.Record.MiddleName = value; }
        }

        public string FamilyName
        {
            get { return this.Record.FamilyName; }
            set { this.Record.FamilyName = value; }
        }

        /// <summary>The name made of the parts; the stored full name when there are none.</summary>
        public string FullName
        {
            get { return ContactName.GetFullName(this.Record.FullName, this.GivenName, this.MiddleName, this.FamilyName, this.Prefix, this.Suffix); }
            set { this.Record.FullName = value; }
        }

        public byte[] PictureData
        {
            get { return this.Record.PictureData; }
            set { this.Record.PictureData = value; }
        }

        public string Picture
        {
            get { return this.Record.Picture; }
            set { this.Record.Picture = value; }
        }

        public string RingTone
        {
            get { return this.Record.RingTone; }
            set { this.Record.RingTone = value; }
        }

        public DateTime CreateTime
        {
            get { return this.Record.CreateTime; }
            set { this.Record.CreateTime = value; }
        }

        public DateTime ModifiedTime
        {
            get { return this.Record.ModifiedTime; }
            set { this.Record.ModifiedTime = value; }
        }

        public string Prefix
        {
            get { return this.Record.Prefix; }
            set { this.Record.Prefix = value; }
        }

        public string Suffix
        {
            get { return this.Record.Suffix; }
            set { this.Record.Suffix = value; }
        }

        public string GivenPronunciation
        {
            get { return this.Record.GivenPronunciation; }
            set { this.Record.GivenPronunciation = value; }
        }

        public string FamilyPronunciation
        {
            get { return this.Record.FamilyPronunciation; }
            set { this.Record.FamilyPronunciation = value; }
        }

        public string MiddlePronunciation
        {
            get { return this.Record.MiddlePronunciation; }
            set { this.Record.MiddlePronunciation = value; }
        }

        public bool Favorited
        {
            get { return this.Record.Favorited; }
            set { this.Record.Favorited = value; }
        }

        public IContactGroupPropertyList Groups
        {
            get { return this.groups; }
        }

        public IContactNormalPropertyList PhoneNumbers
        {
            get { return this.phoneNumbers; }
        }

        public IContactNormalPropertyList Emails
        {
            get { return this.emails; }
        }

        public IContactIMPropertyList IMAddresses
        {
            get { return this.imAddresses; }
        }

        public IContactAddressPropertyList Addresses
        {
            get { return this.addresses; }
        }

        public IContactOrganizationPropertyList Organizations
        {
            get { return this.organizations; }
        }

        public IContactNormalPropertyList Websites
        {
            get { return this.websites; }
        }

        public IContactStringPropertyList NickNames
        {
            get { return this.nickNames; }
        }

        public IContactStringPropertyList Notes
        {
            get { return this.notes; }
        }

        public IContactDatePropertyList Dates
        {
            get { return this.dates; }
        }

        public IContactNormalPropertyList Sips
        {
            get { return this.sips; }
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
            foreach (IContactPropertyRecords list in this.lists)
            {
                list.AcceptChanges();
            }
        }

        public override void RejectChanges()
        {
            base.RejectChanges();
            foreach (IContactPropertyRecords list in this.lists)
            {
                list.RejectChanges();
            }
        }

        internal int NextPropertyId()
        {
            return ++this.lastPropertyId;
        }

        internal ContactProperty CreateProperty(ContactPropertyRecord record)
        {
            return new ContactProperty(this.manager, record);
        }

        private IContactPropertyRecords ListOf(ContactPropertyKind kind)
        {
            return this.lists[(int)kind];
        }
    }
}
