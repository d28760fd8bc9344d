using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class SmsItem : ArchiveItem<SmsRecord>, ISmsItem
    {
        private readonly AttachmentList attachments;

        public SmsItem(ArchiveDevice device, IArchiveStore store, SmsRecord record)
            : base(store, record)
        {
            this.Device = device;
            this.attachments = new AttachmentList(this);
            foreach (AttachmentRecord attachment in record.Attachments ?? new List<AttachmentRecord>())
            {
                this.attachments.ListAdd(this.attachments.Create(attachment));
            }
        }

        internal ArchiveDevice Device { get; private set; }

        internal override SmsRecord SaveRecord
        {
            get
            {
                this.Record.Attachments = new List<AttachmentRecord>(this.attachments.GetRecords<AttachmentRecord>());
                return this.Record;
            }
        }

        public string Number
        {
            get { return this.Record.Number; }
            set { this.Record.Number = value; }
        }

        public string Body
        {
            get { return this.Record.Body; }
            set { this.Record.Body = value; }
        }

        public DateTime Time
        {
            get { return this.Record.Time; }
            set { this.Record.Time = value; }
        }

        public SmsSendState SendState
        {
            get { return this.Record.SendState; }
            set { this.Record.SendState = value; }
        }

        public bool Read
        {
            get { return this.Record.Read; }
            set { this.Record.Read = value; }
        }

        public string Subject
        {
            get { return this.Record.Subject; }
            set { this.Record.Subject = value; }
        }

        public SmsType SmsType
        {
            get { return this.Record.SmsType; }
            set { this.Record.SmsType = value; }
        }

        public string ContactId
        {
            get { return this.Record.ContactId; }
            set { this.Record.ContactId = value; }
        }

        public IAttachmentList Attachments
        {
            get { return this.attachments; }
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
            this.attachments.AcceptChanges();
        }

        public override void RejectChanges()
        {
            base.RejectChanges();
            this.attachments.RejectChanges();
        }
    }
}
