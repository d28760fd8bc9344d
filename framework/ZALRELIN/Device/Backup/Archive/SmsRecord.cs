using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    [Serializable]
    public class SmsRecord : ArchiveRecord
    {
        public int ThreadId { get; set; }

        public string Number { get; set; }

        public string Body { get; set; }

        public DateTime Time { get; set; }

        public SmsSendState SendState { get; set; }

        public bool Read { get; set; }

        public string Subject { get; set; }

        public SmsType SmsType { get; set; }

        public string ContactId { get; set; }

        public List<AttachmentRecord> Attachments { get; set; }
    }
}
