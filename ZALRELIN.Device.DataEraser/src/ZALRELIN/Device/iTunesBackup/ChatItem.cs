using System;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A message of a chat app's conversation.</summary>
    internal class ChatItem : DataItem<SmsRecord>, IViberMsgItem, ILineMsgItem
    {
        private readonly AttachmentList attachments = new AttachmentList();

        public ChatItem(SmsRecord record)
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

        public DateTime Time
        {
            get { return BackupTime.From2001(this.Record.Date); }
            set { }
        }

        public SmsSendState SendState
        {
            get { return this.Record.FromMe != 0 ? SmsSendState.Sent : SmsSendState.Received; }
            set { }
        }

        public bool Read
        {
            get { return this.Record.IsRead != 0; }
            set { this.Record.IsRead = value ? 1 : 0; }
        }

        public IAttachmentList Attachments
        {
            get { return this.attachments; }
        }

        public MsgType MsgType
        {
            get { return default(MsgType); }
        }

        public MsgNoticeType NoticeType
        {
            get { return default(MsgNoticeType); }
        }

        public string ToNumber
        {
            get { return null; }
        }

        public string ToName
        {
            get { return null; }
        }
    }
}
