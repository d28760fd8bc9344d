using System;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A message of the backup's sms.db.</summary>
    internal class SmsItem : DataItem<SmsRecord>, ISmsItem
    {
        private readonly AttachmentList attachments = new AttachmentList();

        public SmsItem(iTunesBackupDevice device, SmsRecord record)
            : base(record)
        {
        }

        public int Id
        {
            get { return this.Record.Id; }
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

        public string Subject
        {
            get { return this.Record.Subject; }
            set { this.Record.Subject = value; }
        }

        public string ContactId
        {
            get { return this.Record.ContactId; }
            set { this.Record.ContactId = value; }
        }

        public DateTime Time
        {
            get { return BackupTime.From2001(this.Record.Date); }
            set { this.Record.Date = DateTimeUtils.ToEpoch2001(value); }
        }

        public SmsType SmsType
        {
            get { return this.attachments.Count > 0 ? SmsType.MMS : SmsType.SMS; }
            set { }
        }

        public SmsSendState SendState
        {
            get { return this.Record.FromMe != 0 ? SmsSendState.Sent : SmsSendState.Received; }
            set { this.Record.FromMe = value == SmsSendState.Received ? 0 : 1; }
        }

        public bool Read
        {
            get { return this.Record.IsRead != 0; }
            set { this.Record.IsRead = value ? 1 : 0; }
        }

        public AttachmentList Attachments
        {
            get { return this.attachments; }
        }

        IAttachmentList IMsgItem.Attachments
        {
            get { return this.attachments; }
        }
    }
}
