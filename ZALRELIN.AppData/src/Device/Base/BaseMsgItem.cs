using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A chat app's message over its record; the subclass holds the attachments. Read-only: the
    /// messages are saved by no one.
    /// </summary>
    public class BaseMsgItem<T> : DataItem<T>
        where T : BaseMsgItemRecord, new()
    {
        public BaseMsgItem()
        {
        }

        public BaseMsgItem(T record)
            : base(record)
        {
        }

        public string Number
        {
            get { return this.Record.number; }
            set { this.Record.number = value; }
        }

        public string ContactName
        {
            get { return this.Record.contactName; }
        }

        public string Body
        {
            get { return this.Record.text; }
            set { this.Record.text = value; }
        }

        public DateTime Time
        {
            get { return this.Record.time; }
            set { this.Record.time = value; }
        }

        public SmsSendState SendState
        {
            get { return this.Record.sendstate; }
            set { this.Record.sendstate = value; }
        }

        public bool Read
        {
            get { return this.Record.read; }
            set { this.Record.read = value; }
        }

        public MsgType MsgType
        {
            get { return this.Record.msgType; }
        }

        public MsgNoticeType NoticeType
        {
            get { return this.Record.noticeType; }
        }

        public string ToNumber
        {
            get { return this.Record.tonumber; }
        }

        public string ToName
        {
            get { return this.Record.toname; }
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }
    }
}
