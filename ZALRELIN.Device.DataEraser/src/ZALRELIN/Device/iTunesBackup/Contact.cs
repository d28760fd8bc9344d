using System;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>
    /// A contact of the backup's address book: its names, store and groups. Its other fields (numbers,
    /// addresses ...) are not read: the eraser needs none of them.
    /// </summary>
    internal class Contact : DataItem<ContactRecord>, IContactiCloud
    {
        private readonly ContactGroupPropertyList groups = new ContactGroupPropertyList();

        public Contact(ContactRecord record)
            : base(record)
        {
        }

        public int Id
        {
            get { return this.Record.Id; }
            set { this.Record.Id = value; }
        }

        public int StoreId
        {
            get { return this.Record.StoreId; }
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
            get { return this.Record.First; }
            set { this.Record.First = value; }
        }

        public string MiddleName
        {
            get { return this.Record.Middle; }
            set { this.Record.Middle = value; }
        }

        public string FamilyName
        {
            get { return this.Record.Last; }
            set { this.Record.Last = value; }
        }

        public string FullName
        {
            get { return ContactName.GetFullName(this.Record.Organization, this.Record.First, this.Record.Middle, this.Record.Last, null, null); }
            set { }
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
            get { return BackupTime.From2001(this.Record.CreationDate); }
            set { }
        }

        public DateTime ModifiedTime
        {
            get { return BackupTime.From2001(this.Record.ModificationDate); }
            set { }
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

        public ContactGroupPropertyList Groups
        {
            get { return this.groups; }
        }

        IContactGroupPropertyList IContact.Groups
        {
            get { return this.groups; }
        }

        public IContactNormalPropertyList PhoneNumbers
        {
            get { return null; }
        }

        public IContactNormalPropertyList Emails
        {
            get { return null; }
        }

        public IContactIMPropertyList IMAddresses
        {
            get { return null; }
        }

        public IContactAddressPropertyList Addresses
        {
            get { return null; }
        }

        public IContactOrganizationPropertyList Organizations
        {
            get { return null; }
        }

        public IContactNormalPropertyList Websites
        {
            get { return null; }
        }

        public IContactStringPropertyList NickNames
        {
            get { return null; }
        }

        public IContactStringPropertyList Notes
        {
            get { return null; }
        }

        public IContactDatePropertyList Dates
        {
            get { return null; }
        }

        public IContactNormalPropertyList Sips
        {
            get { return null; }
        }
    }
}
