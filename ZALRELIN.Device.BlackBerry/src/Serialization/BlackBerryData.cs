/*
 * Data shapes for device content. Each *Content class wraps one array of records: call log,
 * labels, groups, accounts, contacts or message threads. The record classes extend DataRecord with
 * public fields only and no logic. Contacts nest typed property records for their multi-valued
 * fields. Media records form a chain from BaseMediaRecord through FileMediaRecord and MediaRecord
 * to PlayableMediaRecord. Message threads hold items, which hold attachments built on
 * FileMediaRecord.
 */
using System;

namespace ZALRELIN.Device.BlackBerry.Serialization
{
    [System.Reflection.Obfuscation]
    class CalllogContent
    {
        public CalllogRecord[] Calllog;
    }

    [System.Reflection.Obfuscation]
    class CalllogRecord : DataRecord
    {
        public int Id;
        public string UID;
        public string Number;
        public DateTime Time;
        public double Duration;
        public CallType CallType;
        public int ContactId;
        public string ContactName;
        public bool Read;
    }

    [System.Reflection.Obfuscation]
    class LabelContent
    {
        public ContactPropertyLabelRecord[] Labels;
    }

    [System.Reflection.Obfuscation]
    class GroupContent
    {
        public ContactGroupRecord[] Groups;
    }

    [System.Reflection.Obfuscation]
    class AccountContent
    {
        public ContactAccountRecord[] Accounts;
    }

    [System.Reflection.Obfuscation]
    class ContactContent
    {
        public ContactRecord[] Contacts;
    }

    [System.Reflection.Obfuscation]
    class ContactRecord : DataRecord
    {
        /// <summary>
        /// Root of the contact property types nested here; it carries the Id that every subtype
        /// shares.
        /// </summary>
        [System.Reflection.Obfuscation]
        internal class PropertyRecord : DataRecord
        {
            public int Id;
        }

        /// <summary>
        /// Holds only a GroupId besides Id, with no group name or label.
        /// </summary>
        [System.Reflection.Obfuscation]
        internal class GroupPropertyRecord : PropertyRecord
        {
            public int GroupId;
        }

        /// <summary>
        /// Derives straight from PropertyRecord, so nicknames and notes that use it keep only Id
        /// and Value, with no name or label.
        /// </summary>
        [System.Reflection.Obfuscation]
        internal class StringPropertyRecord : PropertyRecord
        {
            public string Value;
        }

        [System.Reflection.Obfuscation]
        internal class NamedPropertyRecord : PropertyRecord
        {
            public string Name;
        }

        /// <summary>
        /// Used directly for emails, phone numbers, websites and sips, and as the base for IM,
        /// address and organization records, all of which therefore carry a name, label name, value
        /// and Primary.
        /// </summary>
        [System.Reflection.Obfuscation]
        internal class NormalPropertyRecord : NamedPropertyRecord
        {
            public string LabelName;
            public string Value;
            /// <summary>
            /// An int here, unlike the bool flags elsewhere in this file.
            /// </summary>
            public int Primary;
        }

        [System.Reflection.Obfuscation]
        internal class IMAddressPropertyRecord : NormalPropertyRecord
        {
            public string ServiceProvider;
        }

        [System.Reflection.Obfuscation]
        internal class AddressPropertyRecord : NormalPropertyRecord
        {
            public string Country;
            public string Province;
            public string City;
            public string Street;
            public string Address;
            public string PostalCode;
            public string POBox;
            public string ExtendedData;
        }

        [System.Reflection.Obfuscation]
        internal class OrganizationPropertyRecord : NormalPropertyRecord
        {
            public string Company;
            public string Department;
            public string Job;
            public string Title;
            public string Symbol;
            public string CompanyPronunciation;
            public string OfficeLocation;
        }

        /// <summary>
        /// Derives from NamedPropertyRecord rather than NormalPropertyRecord, so a date has Name
        /// but no LabelName or Primary, and its Value is a DateTime instead of a string.
        /// </summary>
        [System.Reflection.Obfuscation]
        internal class DatePropertyRecord : NamedPropertyRecord
        {
            public DateTime Value;
        }

        public int Id;
        public string AccountName;
        public string AccountType;
        public string GivenName;
        public string MiddleName;
        public string FamilyName;
        public string FullName;
        public string FormalName;
        public byte[] PictureData;
        public string Picture;
        public string RingTone;
        public DateTime CreateTime;
        public DateTime ModifiedTime;

        public string Prefix;
        public string Suffix;
        public string GivenPronunciation;
        public string FamilyPronunciation;
        public string MiddlePronunciation;

        public bool Favorited;

        /// <summary>
        /// The element type of each array decides which fields survive. For example, Notes keeps
        /// only Id and Value, while Addresses also keeps the eight address parts.
        /// </summary>
        public GroupPropertyRecord[] Groups;
        public NormalPropertyRecord[] Emails;
        public NormalPropertyRecord[] PhoneNumbers;
        public IMAddressPropertyRecord[] IMAddresses;
        public AddressPropertyRecord[] Addresses;
        public OrganizationPropertyRecord[] Organizations;
        public NormalPropertyRecord[] Websites;
        public StringPropertyRecord[] NickNames;
        public StringPropertyRecord[] Notes;
        public NormalPropertyRecord[] Sips;
        public DatePropertyRecord[] Dates;
    }

    [System.Reflection.Obfuscation]
    class ContactAccountRecord : DataRecord
    {
        public string Name;
        public string Type;
        /// <summary>
        /// Kind is an enum, while Name and Type are free strings.
        /// </summary>
        public AccountKind Kind;
        public bool CanAdd;
    }

    [System.Reflection.Obfuscation]
    class ContactGroupRecord : DataRecord
    {
        public int Id;
        public string Name;
        public string Note;
        public string AccountName;
        public string AccountType;
    }

    /// <summary>
    /// Combines a display Name, a LabelName and two enums for the label's type and kind.
    /// </summary>
    [System.Reflection.Obfuscation]
    class ContactPropertyLabelRecord : DataRecord
    {
        public int Id;
        public string Name;
        public string LabelName;
        public PropertyLabelType LabelType;
        public PropertyLabelKind Kind;
    }

    /// <summary>
    /// Top of the media chain: title, type, size, times and storage medium, with no Id. Only
    /// PlayableMediaRecord and the folder and attachment types below add one.
    /// </summary>
    [System.Reflection.Obfuscation]
    class BaseMediaRecord : DataRecord
    {
        public string Title;
        public MediaType MediaType;
        public long Size;
        public DateTime AddedTime;
        public DateTime ModifiedTime;
        public StoreMedium StoreMedium;
        /// <summary>
        /// XmlSerializer skips this field, so it is neither written nor read back, and after
        /// deserializing it holds its default value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public MediaAttributes Attributes;
    }

    [System.Reflection.Obfuscation]
    class FileMediaRecord : BaseMediaRecord
    {
        public string FileName;
        public string Extension;
        public string Path;
        public string MimeType;
        public byte[] Thumbnail;
    }

    /// <summary>
    /// Adds only a category to the file fields; PlayableMediaRecord builds on it with Id, duration
    /// and tag fields.
    /// </summary>
    [System.Reflection.Obfuscation]
    class MediaRecord : FileMediaRecord
    {
        public MediaCategoryType Category;
    }

    [System.Reflection.Obfuscation]
    class PlayableMediaRecord : MediaRecord
    {
        public long Id;
        public double Duration;
        public string Artist;
        public string Album;
        public string Genre;
        public int Year;
    }

    [System.Reflection.Obfuscation]
    class BaseFolderRecord : DataRecord
    {
        public string Title;
        public MediaFolderCategory Category;
        /// <summary>
        /// Like BaseMediaRecord.Attributes, this field is left out of XML serialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public MediaAttributes Attributes;
    }

    [System.Reflection.Obfuscation]
    class MediaFolderRecord : BaseFolderRecord
    {
        public long Id;
        public string Path;
    }

    [System.Reflection.Obfuscation]
    class MessageContent
    {
        public MsgThreadRecord[] Threads;
    }

    /// <summary>
    /// MessageCount, UnReadCount and AllRead are stored fields, not derived from Items, so code
    /// that changes Items must set them too.
    /// </summary>
    [System.Reflection.Obfuscation]
    class MsgThreadRecord : DataRecord
    {
        public int Id;
        public int MessageCount;
        public int UnReadCount;
        public bool AllRead;
        public string Snippet;
        public DateTime Time;
        public string[] Numbers;
        public string DisplayName;
        public MsgItemRecord[] Items;
    }

    [System.Reflection.Obfuscation]
    class MsgItemRecord : DataRecord
    {
        public int Id;
        public string Content;
        public string Number;
        public SmsType SmsType;
        public DateTime Time;
        public SmsSendState SendState;
        /// <summary>
        /// A string here, whereas CalllogRecord.ContactId is an int.
        /// </summary>
        public string ContactId;
        /// <summary>
        /// Stored on each item even though items are also nested inside their thread's Items array.
        /// </summary>
        public int ThreadId;
        public bool Locked;
        public bool Read;
        public SmsAttachmentRecord[] Attachments;
    }

    /// <summary>
    /// Reuses FileMediaRecord, so an attachment carries file name, extension, path, MIME type and
    /// thumbnail, plus its own long Id and a string Type.
    /// </summary>
    [System.Reflection.Obfuscation]
    class SmsAttachmentRecord : FileMediaRecord
    {
        public long Id;
        public string Type;
    }
}
