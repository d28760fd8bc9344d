/*
 * Builds the message model for a backup device. SmsItem holds one message in an SmsRecord, created
 * empty, from a record, or from a number, text and type. Records are filled either from a DBSMS
 * row (text message) or from a DBPDU row (multimedia message); dates are converted and any nonzero
 * read flag counts as read. Loading a record through an item raises the owning manager's maxMsgId
 * to the highest id seen. Each item creates its own AttachmentList, which numbers attachments from
 * its own counter. Each attachment finds its local file in one of two ways: under the backup's
 * DecryptData/Message/app_parts folder when the version is KiesVersion.Kies1, or from its stored
 * path otherwise.
 */
using System;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Quavilor.Serialization;
using System.Xml.Serialization;
using DORLAVIO.Localization;
using ZALRELIN.Device.Quavilor.Utility;

namespace ZALRELIN.Device.Quavilor
{
    /// <summary>
    /// One message of an SmsThread, with its data in an SmsRecord and its attachments in an
    /// AttachmentList that this item creates.
    /// </summary>
    internal class SmsItem : DataItem<SmsItem.SmsRecord>, ISmsItem
    {
        /// <summary>
        /// Only the first and third constructors accept a null thread without failing; ThreadId
        /// checks for null, but Attachment.FileManager and LocalPath follow Thread.Owner.Device and
        /// need it set.
        /// </summary>
        private SmsThread thread;
        internal int autoid;
        /// <summary>
        /// Created in every constructor and owned by this item; both Attachments properties return
        /// this same list.
        /// </summary>
        private AttachmentList attachments;

        /// <summary>
        /// Unlike the record constructor, this one neither reads the record id nor touches the
        /// owner's maxMsgId.
        /// </summary>
        internal SmsItem(SmsThread thread)
        {
            this.attachments = new AttachmentList(this);
            this.thread = thread;
        }

        /// <summary>
        /// Keeps thread.Owner.maxMsgId at the highest id loaded so far: loading ids 5 and then 3
        /// leaves it at 5. Both thread and thread.Owner are dereferenced, so neither may be null.
        /// </summary>
        internal SmsItem(SmsThread thread, SmsRecord record)
            : base(record)
        {
            this.thread = thread;
            if (record.id > thread.Owner.maxMsgId)
            {
                thread.Owner.maxMsgId = record.id;
            }
            this.attachments = new AttachmentList(this);
        }

        /// <summary>
        /// Sets only number, content and type; id, time, send state and read keep their defaults,
        /// and maxMsgId is not raised.
        /// </summary>
        internal SmsItem(SmsThread thread, string toNumber, string content, SmsType smsType)
            : this(thread)
        {

            this.Record.number = toNumber;
            this.Record.content = content;
            this.Record.smstype = smsType;

        }


        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            return null;
        }

        internal AsyncTask GetSaveTask(SyncItemCompletedHandler completed, object userState)
        {
            return null;
        }

        public SmsThread Thread
        {
            get
            {
                return this.thread;
            }
        }

        /// <summary>
        /// Writes straight into the record without updating the owner's maxMsgId.
        /// </summary>
        public int Id
        {
            get
            {
                return this.Record.id;
            }
            set
            {
                this.Record.id = value;
            }
        }

        public string Guid
        {
            get
            {
                return "";
            }

        }

        public string Number
        {
            get
            {
                return this.Record.number;
            }
            set
            {
                this.Record.number = value;
            }
        }

        public string Subject
        {
            get
            {
                return this.Record.subject;
            }
            set
            {
                this.Record.subject  = value;
            }
        }

        public string Body
        {
            get
            {
                return this.Record.content;
            }
            set
            {
                this.Record.content = value;
            }
        }

        public SmsType SmsType
        {
            get
            {
                return this.Record.smstype;
            }
            set
            {
                this.Record.smstype = value;
            }
        }

        public DateTime Time
        {
            get
            {
                return this.Record.time;
            }
            set
            {
                this.Record.time = value;
            }
        }

        public SmsSendState SendState
        {
            get
            {
                return this.Record.sendstate;
            }
            set
            {
                this.Record.sendstate  = value;
            }
        }

        /// <summary>
        /// Setting the contact id has no effect; the getter returns the stored string, which may
        /// be null.
        /// </summary>
        string ISmsItem.ContactId
        {
            get
            {
                return this.Record.contactid;
            }
            set
            {
            }
        }

        public string ContactName
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reports the thread object's Id, not the threadid copied from the database row; with no
        /// thread it returns 0.
        /// </summary>
        public int ThreadId
        {
            get
            {
                if (this.thread != null)
                {
                    return this.thread.Id;
                }
                return 0;
            }
        }

        public bool Locked
        {
            get
            {
                return this.Record.locked;
            }
            set
            {
                this.Record.locked  = value;
            }
        }

        public bool Read
        {
            get
            {
                return this.Record.read;
            }
            set
            {
                this.Record.read = value;
            }
        }

        /// <summary>
        /// Same list as the internal Attachments property, exposed through IMsgItem.
        /// </summary>
        IAttachmentList IMsgItem.Attachments
        {
            get
            {
                return this.attachments;
            }
        }

        internal AttachmentList Attachments
        {
            get
            {
                return this.attachments;
            }
        }

        /// <summary>
        /// Field-backed storage for one message. The two row constructors fill different subsets:
        /// contactid and locked are set by neither, so they stay null and false.
        /// </summary>
        public class SmsRecord : DataRecord
        {
            private ZALRELIN.Device.Quavilor.Serialization.DBSMS sms;
            private int _id;
            private string _subject;
            private string _content;
            private string _number;
            private SmsType _smsType;
            private DateTime _time;
            private SmsSendState _sendstate;
            private string _contactid;
            private int _threadid;
            private bool _locked;
            private bool _read;

            public SmsRecord() {
            }

            /// <summary>
            /// Text-message row. The type is always Sms, and sms.type becomes the send state.
            /// </summary>
            public SmsRecord(ZALRELIN.Device.Quavilor.Serialization.DBSMS sms)
            {
                this.sms = sms;
                this._id = this.sms._id;
                this._subject = this.sms.subject;
                this._content = this.sms.body;
                this._number = this.sms.address;
                this._smsType = SmsType.Sms;
                this._time = Utility.Utility.UTCToDateTime(this.sms.date);
                // Plain enum cast, so SmsSendState's numeric values must match the stored type
                // codes; an unmatched code gives an undefined enum value without an exception.
                this._sendstate = (SmsSendState)this.sms.type;
                this._threadid = this.sms.thread_id;
                // Any nonzero value counts as read, e.g. 1 or 2 gives true and 0 gives false.
                this._read = this.sms.read == 0 ? false : true;
            }

            /// <summary>
            /// Multimedia row. number and content are left null, the type is always Mms, and
            /// msg_box becomes the send state. The date goes through UTCToDateTimeAddSeconds rather
            /// than the UTCToDateTime used for text rows.
            /// </summary>
            public SmsRecord(ZALRELIN.Device.Quavilor.Serialization.DBPDU pdu)
            {
              _id = pdu._id;
              // A null or empty subject leaves _subject null. Otherwise curly double quotes become
              // straight ones, so “hi” becomes "hi".
              if (!string.IsNullOrEmpty(pdu.sub))
                _subject = pdu.sub.Replace('”', '"').Replace('“', '"');
              _threadid = pdu.thread_id;
              _time = Utility.Utility.UTCToDateTimeAddSeconds(pdu.date);
              _smsType = SmsType.Mms;
              _sendstate = (SmsSendState)pdu.msg_box;
              _read = pdu.read != 0;
            }

            public int id
            {
                get
                {
                    return this._id;
                }
                set
                {
                    this._id = value;
                }
            }

            public string subject
            {
                get
                {
                    return this._subject;
                }
                set
                {
                    this._subject = value;
                }
            }

            public string content
            {
                get
                {
                    return this._content;
                }
                set
                {
                    this._content = value;
                }
            }

            public string number
            {
                get
                {
                    return this._number;
                }
                set
                {
                    this._number = value;
                }
            }

            public SmsType smstype
            {
                get
                {
                    return this._smsType;
                }
                set
                {
                    this._smsType = value;
                }
            }

            public DateTime time
            {
                get
                {
                    return this._time;
                }
                set
                {
                    this._time = value;
                }
            }

            public SmsSendState sendstate
            {
                get
                {
                    return this._sendstate;
                }
                set
                {
                    this._sendstate = value;
                }
            }

            public string contactid
            {
                get
                {
                    return this._contactid;
                }
                set
                {
                    this._contactid = value;
                }
            }

            public int threadid
            {
                get
                {
                    return this._threadid;
                }
                set
                {
                    this._threadid = value;
                }
            }

            public bool locked
            {
                get
                {
                    return this._locked;
                }
                set
                {
                    this._locked = value;
                }
            }

            public bool read
            {
                get
                {
                    return this._read;
                }
                set
                {
                    this._read = value;
                }
            }
        }

        
    }

    /// <summary>
    /// A file attached to an SmsItem. Its file data comes from an AttachmentRecord, and version
    /// decides where LocalPath looks.
    /// </summary>
    internal class Attachment : FileMedia<Attachment.AttachmentRecord>, IAttachment
    {
        private SmsItem smsItem;
        /// <summary>
        /// Read by LocalPath. The record keeps its own copy for the Path setter.
        /// </summary>
        private KiesVersion version;

        public Attachment(SmsItem smsItem)
        {
            this.smsItem = smsItem;
        }

        public Attachment(SmsItem smsItem,string title, string fileName, string mimeType, MediaType mediaType, KiesVersion version)
            :this(smsItem)
        {
            // The record must exist with smsItem and version before Path is assigned, because the
            // Path setter reads both.
            Record = new AttachmentRecord (smsItem,version);
            Record.Title = title;
            // FileName is set before Path because the Path setter's Kies1 branch builds its lookup
            // path from FileName. For "C:\m\photo.jpg", FileName is "photo.jpg".
            Record.FileName = System.IO.Path.GetFileName(fileName);
            Record.Path = fileName;
            Record.MediaType = mediaType;
            Record.MimeType = mimeType;
            // Extension without the dot: "photo.jpg" gives "jpg". It stays unset for a null or
            // empty fileName.
            if (!string.IsNullOrEmpty(fileName))
                Record.Extension = System.IO.Path.GetExtension(fileName).TrimStart('.');
            // Falls back to a MIME type guessed from the file name when none was given.
            if (string.IsNullOrEmpty(Record.MimeType))
                Record.MimeType = ZALRELIN.Common.MimeTypes.MimeTypeByFileName(fileName);
            // Runs after the MIME fallback, so an Invalid media type can be derived from a guessed
            // MIME type.
            if (mediaType == MediaType.Invalid)
                Record.MediaType = ZALRELIN.Device.Base.MediaTypeHelper.MediaTypeByMimeType(Record.MimeType);
            this.version = version;
        }


        internal AsyncTask GetSaveTask(SyncItemCompletedHandler completed, object userState)
        {
            return null;
        }

        public System.Drawing.Image GetThumbnailImage(System.Drawing.Size resolution)
        {
            return null;
        }

        public string Text
        {
            get
            {
                return this.Title;
            }
        }

        public SmsItem SmsItem
        {
            get
            {
                return this.smsItem;
            }
        }

        /// <summary>
        /// Returns 0 when the file is missing or FileInfo cannot be built (an empty LocalPath makes
        /// FileInfo throw); the exception is swallowed.
        /// </summary>
        public long LocalFileSize
        {
            get
            {
                try
                {
                    System.IO.FileInfo info = new System.IO.FileInfo(this.LocalPath);
                    if (info.Exists)
                    {
                        return info.Length;
                    }
                    return 0L;
                }
                catch (Exception)
                {
                }
                return 0L;
            }
        }

        /// <summary>
        /// For Kies1, joins the backup path, DecryptData/Message/app_parts and FileName, or returns
        /// empty when FileName is empty. For every other version it returns the stored Path as is.
        /// </summary>
        public string LocalPath
        {
            get
            {
                string path = "";
                if (version == KiesVersion.Kies1)
                {
                    if (!string.IsNullOrEmpty(Record.FileName))
                        path = System.IO.PathUtils.Combine(
                            System.IO.PathUtils.Combine(this.smsItem.Thread.Owner.Device.BackupFilePath, "DecryptData", "Message", "app_parts"),
                            this.Record.FileName);
                }
                else
                {
                    path = this.Record.Path;
                }
           
                return path;
            }
        }

        public int Id
        {
            get
            {
                return this.Record.id;
            }
            set
            {
                this.Record.id = value;
            }
        }

        /// <summary>
        /// Boxes the int id. AttachmentList.Find compares with object.Equals, so a boxed long 3
        /// does not match an id of 3.
        /// </summary>
        object IObjectIdKeyDataItem.Id
        {
            get
            {
                return this.Record.id;
            }
        }

        /// <summary>
        /// Requires smsItem.Thread and its Owner to be set.
        /// </summary>
        public override FileManager FileManager
        {
            get
            {
                return this.smsItem.Thread.Owner.Device.FileManager;
            }
        }

        /// <summary>
        /// File data for an Attachment. Setting Path also fills Size, AddedTime and ModifiedTime
        /// from the file when one is found.
        /// </summary>
        public class AttachmentRecord : FileMediaRecord
        {
            /// <summary>
            /// Once set, it stays set across later Path assignments that find no file, so its size
            /// and times are reapplied then.
            /// </summary>
            private System.IO.FileInfo info;
            private SmsItem smsItem;
            private KiesVersion version;
            /// <summary>
            /// Backing value for both Attachment.Id properties. AttachmentList.Add assigns it.
            /// </summary>
            public int id;

            public AttachmentRecord() {
            }

            public AttachmentRecord(SmsItem smsItem, KiesVersion version)
            {
                this.smsItem = smsItem;
                this.version = version;
            }

            public string Path
            {
                get
                {
                    return base.Path;
                }
                set
                {
                    // Null or empty paths skip the file lookup but are still stored below.
                    if (!string.IsNullOrEmpty(value))
                    {
                        // For Kies1 the assigned value is only a trigger: the file looked up is
                        // FileName inside the backup's app_parts folder.
                        if (this.version == KiesVersion.Kies1)
                        {
                            string path = System.IO.PathUtils.Combine(System.IO.PathUtils.Combine(this.smsItem.Thread.Owner.Device.BackupFilePath, "DecryptData", "Message", "app_parts"), System.IO.Path.GetFileName(this.FileName));
                            if (System.IO.File.Exists(path))
                            {
                                this.info = new System.IO.FileInfo(path);
                            }
                        }
                        else if (this.version == KiesVersion.Kies3 && System.IO.File.Exists(value))
                        {
                            this.info = new System.IO.FileInfo(value);
                        }
                        if (this.info != null)
                        {
                            base.Size = this.info.Length;
                            base.AddedTime = this.info.CreationTime;
                            base.ModifiedTime = this.info.LastWriteTime;
                        }
                    }
                    base.Path = value;
                }
            }
        }
    }

    /// <summary>
    /// Attachments of one SmsItem, with ids handed out from a per-list counter.
    /// </summary>
    internal class AttachmentList : DataItemList<Attachment, IAttachment>, IAttachmentList
    {
        private SmsItem smsItem;
        /// <summary>
        /// Starts at 0, so the first Add gives id 1. Ids are unique per message, not across
        /// messages.
        /// </summary>
        private int maxId;
        private SyncState syncState;

        public AttachmentList(SmsItem smsItem)
        {
            this.smsItem = smsItem;
        }

        /// <summary>
        /// Callers through the interface always get KiesVersion.Kies3 behaviour, so the given
        /// fileName is used as the local path.
        /// </summary>
        IAttachment IAttachmentList.Add(string title, string fileName, string mimeType, MediaType mediaType)
        {
            return this.Add(title, fileName, mimeType, mediaType, KiesVersion.Kies3);
        }

        /// <summary>
        /// Builds the attachment, stamps the next id, then adds it. Three calls on a fresh list
        /// yield ids 1, 2 and 3.
        /// </summary>
        public Attachment Add(string title, string fileName, string mimeType, MediaType mediaType, KiesVersion version)
        {

            Attachment attachment = new Attachment(smsItem, title, fileName, mimeType, mediaType,version);
            attachment.Id = ++maxId;
            this.Add(attachment);
            return attachment;
        }

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            return null;
        }

        public IAsyncTask Save(SyncCompletedHandler callback, object userState)
        {
            return null;
        }

        public IAsyncTask Save(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback, object userState)
        {
            return null;
        }

        internal AsyncTask GetSaveTask(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCallback, object userState)
        {
            return null;
        }

        /// <summary>
        /// Linear scan returning the first attachment whose boxed id equals id, or null when none
        /// does.
        /// </summary>
        public IAttachment Find(object id)
        {
            foreach (IAttachment attachment in this)
            {
                if (object.Equals(((IObjectIdKeyDataItem)attachment).Id, id))
                {
                    return attachment;
                }
            }
            return null;
        }

        public SmsItem SmsItem
        {
            get
            {
                return this.smsItem;
            }
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get
            {
                return MobileSyncMethods.None;
            }
        }
        
        public SyncState SyncState
        {
            get
            {
                return this.syncState;
            }
            internal set
            {
                this.syncState = value;
            }
        }
        public MobileSyncSupports SyncSupports
        {
            get
            {
                return MobileSyncSupports.None;
            }
        }
    }
}
