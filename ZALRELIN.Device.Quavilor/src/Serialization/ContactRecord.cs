/*
 * Field-only contact model deriving from DataRecord, with scalar name parts, pronunciations,
 * account, times and picture, plus arrays of nested property records for data with several values.
 * The nested types form one chain: PropertyRecord adds Id to DataRecord, NamedPropertyRecord adds
 * Name, and NormalPropertyRecord adds LabelName, Primary and a string Value. The address, IM and
 * organization records extend NormalPropertyRecord.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class ContactRecord : DataRecord
    {
        [Obfuscation]
        public string AccountName;
        [Obfuscation]
        public string AccountType;
        [Obfuscation]
        public AddressPropertyRecord[] Addresses;
        [Obfuscation]
        public DatePropertyRecord[] Dates;
        [Obfuscation]
        public GroupPropertyRecord[] Groups;
        [Obfuscation]
        public string Prefix;
        [Obfuscation]
        public System.DateTime CreateTime;
        /// <summary>
        /// Emails, PhoneNumbers, Sips and Websites all share NormalPropertyRecord, so each of their
        /// entries carries label, primary and value fields.
        /// </summary>
        [Obfuscation]
        public NormalPropertyRecord[] Emails;
        [Obfuscation]
        public int Id;
        [Obfuscation]
        public string FamilyName;
        [Obfuscation]
        public string FamilyPronunciation;
        [Obfuscation]
        public string FormalName;
        [Obfuscation]
        public bool Favorited;
        [Obfuscation]
        public string GivenName;
        [Obfuscation]
        public string GivenPronunciation;
        [Obfuscation]
        public IMAddressPropertyRecord[] IMAddresses;
        [Obfuscation]
        public System.DateTime ModifiedTime;
        [Obfuscation]
        public string FullName;
        [Obfuscation]
        public string MiddleName;
        [Obfuscation]
        public string MiddlePronunciation;
        [Obfuscation]
        public StringPropertyRecord[] NickNames;
        [Obfuscation]
        public StringPropertyRecord[] Notes;
        [Obfuscation]
        public OrganizationPropertyRecord[] Organizations;
        /// <summary>
        /// PictureData holds raw bytes and Picture is a separate string; neither is derived from
        /// the other here.
        /// </summary>
        [Obfuscation]
        public byte[] PictureData;
        [Obfuscation]
        public NormalPropertyRecord[] PhoneNumbers;
        [Obfuscation]
        public string Picture;
        [Obfuscation]
        public string RingTone;
        [Obfuscation]
        public NormalPropertyRecord[] Sips;
        [Obfuscation]
        public string Suffix;
        [Obfuscation]
        public NormalPropertyRecord[] Websites;

        [Obfuscation]
        internal class AddressPropertyRecord : ContactRecord.NormalPropertyRecord
        {
            /// <summary>
            /// Keeps a single Address string alongside separate street, city, province, postal
            /// code, country and PO box fields; none of them is filled from another here.
            /// </summary>
            public string Address;
            public string City;
            public string Country;
            public string CountyCode;
            public string ExtendedData;
            public string POBox;
            public string PostalCode;
            public string Province;
            public string Street;
        }

        /// <summary>
        /// Sits on NamedPropertyRecord rather than NormalPropertyRecord, so it has a Name but no
        /// label or primary field, and its Value is a DateTime instead of a string.
        /// </summary>
        [Obfuscation]
        internal class DatePropertyRecord : ContactRecord.NamedPropertyRecord
        {
            public System.DateTime Value;
        }

        /// <summary>
        /// Extends PropertyRecord directly, so a group entry has only its own Id and an int
        /// GroupId, with no name or label.
        /// </summary>
        [Obfuscation]
        internal class GroupPropertyRecord : ContactRecord.PropertyRecord
        {
            public int GroupId;
        }

        [Obfuscation]
        internal class IMAddressPropertyRecord : ContactRecord.NormalPropertyRecord
        {
            public string ServiceProvider;
        }

        [Obfuscation]
        internal class NamedPropertyRecord : ContactRecord.PropertyRecord
        {
            public string Name;
        }

        [Obfuscation]
        internal class NormalPropertyRecord : ContactRecord.NamedPropertyRecord
        {
            public string LabelName;
            /// <summary>
            /// Primary is an int rather than a bool, and no range is enforced for it.
            /// </summary>
            public int Primary;
            public string Value;
        }

        [Obfuscation]
        internal class OrganizationPropertyRecord : ContactRecord.NormalPropertyRecord
        {
            public string Company;
            public string CompanyPronunciation;
            public string Department;
            public string Job;
            public string OfficeLocation;
            public string Symbol;
            public string Title;
        }

        /// <summary>
        /// Base of every nested property record. Because it derives from DataRecord, each property
        /// entry is a DataRecord too, with an Id separate from ContactRecord.Id.
        /// </summary>
        [Obfuscation]
        internal class PropertyRecord : DataRecord
        {
            public int Id;
        }

        /// <summary>
        /// Used for NickNames and Notes: a bare Id plus a string Value, with no name, label or
        /// primary field.
        /// </summary>
        [Obfuscation]
        internal class StringPropertyRecord : ContactRecord.PropertyRecord
        {
            public string Value;
        }
    }
}
