using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    [Serializable]
    public class ContactRecord : ArchiveRecord
    {
        public string AccountName { get; set; }

        public string AccountType { get; set; }

        public string GivenName { get; set; }

        public string MiddleName { get; set; }

        public string FamilyName { get; set; }

        public string FullName { get; set; }

        public byte[] PictureData { get; set; }

        public string Picture { get; set; }

        public string RingTone { get; set; }

        public DateTime CreateTime { get; set; }

        public DateTime ModifiedTime { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public string GivenPronunciation { get; set; }

        public string FamilyPronunciation { get; set; }

        public string MiddlePronunciation { get; set; }

        public bool Favorited { get; set; }

        /// <summary>The properties of every kind; written with the contact, kept apart in its lists meanwhile.</summary>
        public List<ContactPropertyRecord> Properties { get; set; }
    }
}
