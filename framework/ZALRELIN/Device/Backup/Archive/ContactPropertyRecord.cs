using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>One property of a contact, of any kind; Name is its label.</summary>
    [Serializable]
    public class ContactPropertyRecord : ArchiveRecord
    {
        public ContactPropertyKind Kind { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public int Primary { get; set; }

        public string ServiceProvider { get; set; }

        public DateTime Date { get; set; }

        public int GroupId { get; set; }

        public string Country { get; set; }

        public string Province { get; set; }

        public string City { get; set; }

        public string Street { get; set; }

        public string Address { get; set; }

        public string PostalCode { get; set; }

        public string POBox { get; set; }

        public string ExtendedData { get; set; }

        public string Company { get; set; }

        public string Department { get; set; }

        public string Job { get; set; }

        public string Title { get; set; }

        public string Symbol { get; set; }

        public string CompanyPronunciation { get; set; }

        public string OfficeLocation { get; set; }
    }
}
