/*
 * Represents one Gmail message by exposing fields of its message record and owning the message's
 * attachment list. That list is created empty in the constructor and filled later by the
 * thread-list loader. The same list instance is returned through the class's own property and
 * through both interface Attachments properties, so changes made through any of them are seen by
 * all.
 */
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Gmail
{
    public class GmailItem : BaseMsgItem<BaseGmailMessageRecord>, IGmailItem
    {
        private readonly GmailThread owner;
        private readonly GmailAttachmentList attachments;

        internal GmailItem(GmailThread owner, BaseGmailMessageRecord record)
            : base(record)
        {
            this.owner = owner;
            // The attachment list is created with this message as its owner, before any
            // attachments exist.
            attachments = new GmailAttachmentList(this);
        }

        public string MsgId
        {
            get { return Record.msgId; }
        }

        public bool IsMissing
        {
            get { return Record.isMissing; }
        }

        public string HtmlBody
        {
            get { return Record.htmlBody; }
        }

        public string OwnBody
        {
            get { return Record.ownBody; }
        }

        public GmailAttachmentList Attachments
        {
            get { return attachments; }
        }

        IGmailAttachmentList IGmailItem.Attachments
        {
            get { return attachments; }
        }

        IAttachmentList IMsgItem.Attachments
        {
            get { return attachments; }
        }
    }
}
