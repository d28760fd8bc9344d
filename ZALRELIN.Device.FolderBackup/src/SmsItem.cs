/*
 * Represents one stored text message as a view over a MsgItemRecord, belonging to an SmsThread.
 * Most properties read and write the record directly. Time is kept in UTC in the record and
 * converted to local time at the property. Saving and every attachment operation throw, so items
 * are only built by the loaders and the list Add methods and then read.
 */
using System;
using System.IO;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    internal class SmsItem : DataItem<MsgItemRecord>, ISmsItem
    {
        SmsThread thread;

        internal SmsItem(SmsThread thread)
            : base()
        {
            this.thread = thread;
            // Copies the owning thread's id into the record, so the thread's Id must already be
            // set when an item is created, as SmsThread's constructors ensure.
            Record.ThreadId = thread.Id;
        }
        /// <summary>
        /// SmsThreadList.OnLoad uses this constructor to build an item straight from a stored row.
        /// </summary>
        internal SmsItem(SmsThread thread, string toNumber, string content, SmsType smsType)
            : base()
        {
            this.thread = thread;
            Record.Number = toNumber;
            Record.Content = content;
            Record.SmsType = smsType;
            Record.ThreadId = thread.Id;
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            throw new InvalidOperationException("Old BackupDevice is read Only");
        }

        public int Id
        {
            get { return Record.Id; }
            internal set { Record.Id = value; }
        }

        public string Number
        {
            get { return Record.Number; }
            set { Record.Number = value; }
        }

        public string Subject
        {
            get { return Record.Subject; }
            set { Record.Subject = value; }

        }
        public string Body
        {
            get { return Record.Content; }
            set { Record.Content = value; }
        }

        public SmsType SmsType
        {
            get { return Record.SmsType; }
            set { Record.SmsType = value; }
        }

        /// <summary>
        /// Setting a local time stores its UTC equivalent, and reading converts it back, so callers
        /// only ever see local time.
        /// </summary>
        public DateTime Time
        {
            get { return DateTimeUtility.UtcToLocal(Record.Time); }
            set { Record.Time = DateTimeUtility.LocalToUtc(value); }
        }

        public SmsSendState SendState
        {
            get { return Record.SendState; }
            set { Record.SendState = value; }
        }

        public string ContactId
        {
            get { return Record.ContactId; }
            set { Record.ContactId = value; }
        }

        /// <summary>
        /// Always empty; no contact lookup is done for single messages.
        /// </summary>
        public string ContactName
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Taken from the live thread object rather than the record, falling back to 0 when no
        /// thread is attached.
        /// </summary>
        public int ThreadId
        {
            get { return (thread != null) ? thread.Id : 0; }
        }

        public bool Locked
        {
            get { return Record.Locked; }
            set { Record.Locked = value; }
        }

        public bool Read
        {
            get { return Record.Read; }
            set { Record.Read = value; }
        }

        public IAttachmentList Attachments
        {
            get { return null; }
        }

        public void AddAttachment(string attaMimetype, Stream stream, string attaText = null)
        {
            throw new NotSupportedException();
        }

        public void AddAttachment(IAttachment iAttachment)
        {
            throw new NotSupportedException();
        }

        public void BuildAttachment()
        {
            throw new NotSupportedException();
        }
    }
}
