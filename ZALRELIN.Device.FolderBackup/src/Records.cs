/*
 * Declares the plain data records, with public fields only, that back the device objects, grouped
 * as apps, music, calendars, call logs, contacts, media, messages, notes, photos, favorites,
 * playlists and videos. Each XxxContent class wraps the arrays of top-level records, and child
 * records such as reminders, messages and folder items are held inline in arrays. Media records
 * form one inheritance chain from BaseMediaRecord down to audio, video and photo records, and the
 * folder records share BaseFolderRecord.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace ZALRELIN.Device.FolderBackup
{
    #region Apps

    /// <summary>
    /// Top-level container for app records.
    /// </summary>
    class AppContent
    {
        public AppRecord[] Applications;
    }

    /// <summary>
    /// Inherits file, path, size, time and category fields through MediaRecord, and adds package,
    /// version, size and flag details. Its Id is an int, unlike the long ids of the playable media
    /// records.
    /// </summary>
    class AppRecord : MediaRecord
    {
        public int Id;
        public string PackageName;
        public string DisplayName;
        public byte[] IconData;
        /// <summary>
        /// 应用程序版本
        /// </summary>
        public string Version;
        /// <summary>
        /// 应用程序版本号
        /// </summary>
        public int VersionCode;
        /// <summary>
        /// 应用程序缓存大小
        /// </summary>
        public long CacheSize;
        /// <summary>
        /// 数据大小
        /// </summary>
        public long DataSize;
        public long Memory;
        public bool IsSystem;
        public bool IsBoot;
        /// <summary>
        /// 应用程序权限
        /// </summary>
        public Dictionary<string, string> Permissions;
        /// <summary>
        /// Each app can list several data directories, each tied to a storage medium.
        /// </summary>
        public AppDataDirectoryRecord[] Appdatas;
        #region AppInfo
        /// <summary>
        /// The lowercase iconurl and trackid fields sit in their own AppInfo region, apart from the
        /// package data above.
        /// </summary>
        public string iconurl;
        public long trackid;
        #endregion
    }

    /// <summary>
    /// Adds only a storage medium and a directory path to DataRecord.
    /// </summary>
    class AppDataDirectoryRecord : DataRecord
    {
        /// <summary>
        /// app数据所在磁盘
        /// </summary>
        public StoreMedium StoreMedium;
        /// <summary>
        /// 数据所在目录的真实路径
        /// </summary>
        public string Directory;
    }

    #endregion Apps


    #region Musics

    /// <summary>
    /// Top-level container for music tracks.
    /// </summary>
    class MusicContent
    {
        public AudioRecord[] Musics;
    }

    /// <summary>
    /// Adds nothing to PlayableMediaRecord; it exists so music has its own record type.
    /// </summary>
    class AudioRecord : PlayableMediaRecord
    {
    }

    #endregion Musics

    #region Calendars

    /// <summary>
    /// Calendars and events are kept as two parallel arrays rather than nesting events inside
    /// calendars.
    /// </summary>
    class CalendarContent
    {
        public CalendarRecord[] Calendars;
        public CalendarEventRecord[] Events;
    }

    class CalendarRecord : DataRecord
    {
        public int Id;
        public string AccountName;
        public string AccountType;
        public string Name;
    }

    /// <summary>
    /// An event refers to its calendar by CalendarId and also copies CalendarName and the account
    /// fields, so these copies can differ from the calendar record.
    /// </summary>
    class CalendarEventRecord : DataRecord
    {
        public int Id;
        public string SyncId;
        public string Title;
        public string Description;
        public string Place;
        public DateTime StartTime;
        public DateTime EndTime;
        public DateTime RepeatUntilTime;
        public CalendarEventRepeatType Repeat;
        public int Interval;
        public int RepeatCount;
        public string AccountName;
        public string AccountType;
        public string Notes;
        public int CalendarId;
        public string CalendarName;
        public CalendarEventStatus Status;
        public bool HasAlarm;
        public CalendarEventVisibility Visibility;
        public TimeSpan Duration;
        public string TimeZone;
        public bool AllDay;
        public CalendarEventTransparency IsTransparency;
        /// <summary>
        /// Reminders and attendees are nested inline as arrays of their own records, each with an
        /// int Id.
        /// </summary>
        public ReminderRecord[] Reminders;
        public AttendeeRecord[] Attendees;
        public CalendarEventInviteStatus InviteStatus;
    }

    class ReminderRecord : DataRecord
    {
        public int Id;
        public long Minutes;
    }

    class AttendeeRecord : DataRecord
    {
        public int Id;
        public string Name;
        public string Email;
    }

    #endregion


    #region Calllogs

    /// <summary>
    /// Top-level container; its single array field is named Calllog.
    /// </summary>
    class CalllogContent
    {
        public CalllogRecord[] Calllog;
    }

    /// <summary>
    /// The contact is held by ContactId plus a copy of ContactName.
    /// </summary>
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

    #endregion Calllogs

    #region Contacts

    /// <summary>
    /// Labels, groups, accounts and contacts each have their own container, so each can be read on
    /// its own.
    /// </summary>
    class LabelContent
    {
        public ContactPropertyLabelRecord[] Labels;
    }

    class GroupContent
    {
        public ContactGroupRecord[] Groups;
    }

    class AccountContent
    {
        public ContactAccountRecord[] Accounts;
    }

    class ContactContent
    {
        public ContactRecord[] Contacts;
    }

    /// <summary>
    /// The nested types form a hierarchy under PropertyRecord, which holds only an int Id. Named,
    /// normal, IM, address, organization and date properties each add fields, and the contact keeps
    /// one array for each kind of property.
    /// </summary>
    class ContactRecord : DataRecord
    {
        internal class PropertyRecord : DataRecord
        {
            public int Id;
        }
        internal class GroupPropertyRecord : PropertyRecord
        {
            public int GroupId;
        }
        internal class StringPropertyRecord : PropertyRecord
        {
            public string Value;
        }
        internal class NamedPropertyRecord : PropertyRecord
        {
            public string Name;
        }
        /// <summary>
        /// Adds label name, value and an int Primary to the named property; the IM, address and
        /// organization records extend it further.
        /// </summary>
        internal class NormalPropertyRecord : NamedPropertyRecord
        {
            public string LabelName;
            public string Value;
            public int Primary;
        }
        internal class IMAddressPropertyRecord : NormalPropertyRecord
        {
            public string ServiceProvider;
        }
        internal class AddressPropertyRecord : NormalPropertyRecord
        {
            public string Country;
            public string Province;
            public string City;
            public string SubLocality;
            public string Street;
            public string Address;
            public string PostalCode;
            public string POBox;
            public string ExtendedData;
            public string CountryCode;
        }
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
        /// Derives from NamedPropertyRecord rather than NormalPropertyRecord, so a date has a name
        /// but no label or string value.
        /// </summary>
        internal class DatePropertyRecord : NamedPropertyRecord
        {
            public DateTime Value;
        }

        public int Id;
        public string AccountName;
        public string AccountType;

        public string GivenName; //first 
        public string MiddleName;
        public string FamilyName; //last 
        public string FullName;
        public string FormalName;

        public byte[] PictureData;
        public string Picture;
        public string RingTone;
        public DateTime CreateTime;
        public DateTime ModifiedTime;

        public string Prefix;
        public string Suffix;

        public string GivenPronunciation;//firstphonetic
        public string FamilyPronunciation;
        public string MiddlePronunciation;

        public bool Favorited;

        /// <summary>
        /// Each array holds one kind of property; emails, phone numbers, websites and SIP entries
        /// all use the same NormalPropertyRecord shape.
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

    /// <summary>
    /// Has no Id field; an account is described by its name, type and kind.
    /// </summary>
    class ContactAccountRecord : DataRecord
    {
        public string Name;
        public string Type;
        public AccountKind Kind;
        public bool CanAdd;
    }

    class ContactGroupRecord : DataRecord
    {
        public int Id;
        public string Name;
        public string Note;
        public string AccountName;
        public string AccountType;
    }

    /// <summary>
    /// Labels carry both a label type and a kind, along with their name and label name.
    /// </summary>
    class ContactPropertyLabelRecord : DataRecord
    {
        public int Id;
        public string Name;
        public string LabelName;
        public PropertyLabelType LabelType;
        public PropertyLabelKind Kind;
    }


    #endregion Contacts

    #region Medias

    /// <summary>
    /// Root of the media record chain. Attributes is marked XmlIgnore, so XmlSerializer neither
    /// writes nor reads it.
    /// </summary>
    class BaseMediaRecord : DataRecord
    {
        public string Title;
        public MediaType MediaType;
        public long Size;
        public DateTime AddedTime;
        public DateTime ModifiedTime;
        public StoreMedium StoreMedium;
        [XmlIgnore]
        public MediaAttributes Attributes;
    }

    /// <summary>
    /// Adds file identity and an inline thumbnail byte array to the base media fields.
    /// </summary>
    class FileMediaRecord : BaseMediaRecord
    {
        public string FileName;
        public string Extension;
        public string Path;
        public string MimeType;
        public byte[] Thumbnail;
    }

    class MediaRecord : FileMediaRecord
    {
        public MediaCategoryType Category;
    }

    /// <summary>
    /// Adds a long Id and playback metadata; audio and video records inherit both.
    /// </summary>
    class PlayableMediaRecord : MediaRecord
    {
        public long Id;
        public double Duration;
        public string Artist;
        public string Album;
        public string Genre;
        public int Year;
    }

    /// <summary>
    /// Root of the folder records; like BaseMediaRecord, it excludes Attributes from XML
    /// serialization.
    /// </summary>
    class BaseFolderRecord : DataRecord
    {
        public string Title;
        public MediaFolderCategory Category;
        [XmlIgnore]
        public MediaAttributes Attributes;
    }

    /// <summary>
    /// Photo and video folder records inherit this long Id and path; favorite folders do not, and
    /// declare their own Id.
    /// </summary>
    class MediaFolderRecord : BaseFolderRecord
    {
        public long Id;
        public string Path;
    }

    #endregion


    #region Messages

    class MessageContent
    {
        public MsgThreadRecord[] Threads;
    }

    /// <summary>
    /// A thread carries summary counts and its messages inline in Items. Each message also stores
    /// ThreadId, and nothing here keeps the two in agreement.
    /// </summary>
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

    /// <summary>
    /// ContactId is a string here, while call logs store it as an int.
    /// </summary>
    class MsgItemRecord : DataRecord
    {
        public int Id;
        public string Subject;
        public string Content;
        public string Number;
        public SmsType SmsType;
        public DateTime Time;
        public SmsSendState SendState;
        public string ContactId;
        public int ThreadId;
        public bool Locked;
        public bool Read;
        public SmsAttachmentRecord[] Attachments;
    }

    /// <summary>
    /// Derives from FileMediaRecord, so an attachment carries the full file and thumbnail fields
    /// plus its own long Id and a type string.
    /// </summary>
    class SmsAttachmentRecord : FileMediaRecord
    {
        public long Id;
        public string Type;
    }

    #endregion

    #region Notes

    /// <summary>
    /// Has no Content wrapper in this file; the two lowercase fields follow the existing comments.
    /// </summary>
    class NoteRecord : DataRecord
    {
        public int Id;
        public DateTime CreateTime;
        public DateTime ModifiedTime;
        public string Author;
        public string Summary;
        public string Title;
        public string Content;
        /// <summary>
        /// 是否加密
        /// </summary>
        public bool encryption;
        /// <summary>
        /// 文本类型
        /// </summary>
        public string contentType;

    }

    #endregion Notes

    #region Photos

    class PhotoContent
    {
        public PhotoFolderRecord[] Folders;
    }

    /// <summary>
    /// Nests the folder's photo records inline, so one PhotoContent can hold a whole photo library.
    /// </summary>
    class PhotoFolderRecord : MediaFolderRecord
    {
        public PhotoRecord[] Items;
    }

    /// <summary>
    /// Declares its own long Id because MediaRecord has none; PhotoFolder builds this from the id
    /// it is given.
    /// </summary>
    class PhotoRecord : MediaRecord
    {
        public long Id;
        public PhotoOrientation Orientation;
    }

    #endregion Photos

    #region Favorites
    class FavoriteContent
    {
        public FavoriteFolderRecord[] Folders;
    }

    /// <summary>
    /// Holds a default folder id, a cover media id and a subclass as longs and an enum, and nests
    /// its items inline.
    /// </summary>
    class FavoriteFolderRecord : BaseFolderRecord
    {
        public long Id;
        public long DefaultFolderId;
        public long CoverMediaId;
        public FavoriteSubClass SubClass;
        public FavoriteItemRecord[] Items;
    }

    /// <summary>
    /// Links one media id to one favorite folder id by plain long values.
    /// </summary>
    class FavoriteItemRecord : DataRecord
    {
        public long Id;
        public long FolderId;
        public long MediaId;

    }
    #endregion

    class PlaylistContent
    {
        public PlaylistRecord[] Playlists;
    }

    /// <summary>
    /// Declares Kind and a lowercase category field of its own, because it derives from DataRecord
    /// rather than a folder record.
    /// </summary>
    class PlaylistRecord : DataRecord
    {
        public long Id;
        public string Title;
        public MediaFolderKind Kind;
        public MediaFolderCategory category;
        public PlaylistItemRecord[] Items;
    }

    /// <summary>
    /// Order is stored per item, so the order of a playlist can differ from the order of the array.
    /// </summary>
    class PlaylistItemRecord : DataRecord
    {
        public long Id;
        public long MediaId;
        public int Order;
    }

    #region Videos

    class VideoContent
    {
        public VideoFolderRecord[] Folders;
    }

    /// <summary>
    /// Parallels PhotoFolderRecord, with video records nested inline.
    /// </summary>
    class VideoFolderRecord : MediaFolderRecord
    {
        public VideoRecord[] Items;
    }

    /// <summary>
    /// Adds a pixel Size to the playable media fields.
    /// </summary>
    class VideoRecord : PlayableMediaRecord
    {
        public Size Resolution;
    }

    #endregion Videos

    
}
