using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A Gmail attachment record.
    /// </summary>
    public class BaseGmailAttachmentRecord : BaseLocalAttachmentRecord
    {
        public string url;
        public string cacheKey;
        public string hash;
        public string messageServerPermId;
        public string docId;
        public string resourceKey;
    }
}
