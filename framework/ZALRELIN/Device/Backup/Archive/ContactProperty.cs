using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A property of a contact; the one type serves every kind of property list.</summary>
    internal class ContactProperty : DataItem<ContactPropertyRecord>, IContactNormalProperty, IContactIMProperty, IAddressProperty,
        IOrganizationProperty, IContactStringProperty, IContactDateProperty, IContactGroupProperty
    {
        private readonly ContactManager manager;

        public ContactProperty(ContactManager manager, ContactPropertyRecord record)
            : base(record)
        {
            this.manager = manager;
        }

        public int Id
        {
            get { return this.Record.Id; }
            set { this.Record.Id = value; }
        }

        public string Name
        {
            get { return this.Record.Name; }
            set { this.Record.Name = value; }
        }

        public string Value
        {
            get { return this.Record.Value; }
            set { this.Record.Value = value; }
        }

        DateTime IContactDateProperty.Value
        {
            get { return this.Record.Date; }
            set { this.Record.Date = value; }
        }

        public int Primary
        {
            get { return this.Record.Primary; }
            set { this.Record.Primary = value; }
        }

        public string ServiceProvider
        {
            get { return this.Record.ServiceProvider; }
            set { this.Record.ServiceProvider = value; }
        }

        public int GroupId
        {
            get { return this.Record.GroupId; }
            set { this.Record.GroupId = value; }
        }

        /// <summary>The name of the contact group this property puts the contact in.</summary>
        string IContactGroupProperty.Name
        {
            get
            {
                IContactGroup group = this.manager.Groups.Find(this.GroupId);
                return group == null ? string.Empty : group.Name;
            }
        }

        public string Country
        {
            get { return this.Record.Country; }
            set { this.Record.Country = value; }
        }

        public string Province
        {
            get { return this.Record.Province; }
            set { this.Record.Province = value; }
        }

        public string City
        {
            get { return this.Record.City; }
            set { this.Record.City = value; }
        }

        public string Street
        {
            get { return this.Record.Street; }
            set { this.Record.Street = value; }
        }

        public string Address
        {
            get { return this.Record.Address; }
            set { this.Record.Address = value; }
        }

        public string PostalCode
        {
            get { return this.Record.PostalCode; }
            set { this.Record.PostalCode = value; }
        }

        public string POBox
        {
            get { return this.Record.POBox; }
            set { this.Record.POBox = value; }
        }

        public string ExtendedData
        {
            get { return this.Record.ExtendedData; }
            set { this.Record.ExtendedData = value; }
        }

        public string Company
        {
            get { return this.Record.Company; }
            set { this.Record.Company = value; }
        }

        public string Department
        {
            get { return this.Record.Department; }
            set { this.Record.Department = value; }
        }

        public string Job
        {
            get { return this.Record.Job; }
            set { this.Record.Job = value; }
        }

        public string Title
        {
            get { return this.Record.Title; }
            set { this.Record.Title = value; }
        }

        public string Symbol
        {
            get { return this.Record.Symbol; }
            set { this.Record.Symbol = value; }
        }

        public string CompanyPronunciation
        {
            get { return this.Record.CompanyPronunciation; }
            set { this.Record.CompanyPronunciation = value; }
        }

        public string OfficeLocation
        {
            get { return this.Record.OfficeLocation; }
            set { this.Record.OfficeLocation = value; }
        }
    }
}
