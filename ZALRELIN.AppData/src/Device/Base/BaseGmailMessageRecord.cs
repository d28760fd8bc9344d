using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A Gmail message record.
    /// </summary>
    public class BaseGmailMessageRecord : BaseMsgItemRecord
    {
        public long rowId;
        public string msgId;
        public string htmlBody;
        public string ownBody;
        public bool isMissing;
        public System.Collections.Generic.List<BaseGmailAttachmentRecord> attachments;
    }
}
