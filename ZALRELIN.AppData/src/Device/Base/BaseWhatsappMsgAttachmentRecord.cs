using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A WhatsApp attachment record.
    /// </summary>
    public class BaseWhatsappMsgAttachmentRecord : BaseLocalAttachmentRecord
    {
        public int msgid;
        public string attachmenturl;
        public string authorname;
        public string vcardname;
        public double latitude;
        public double longitude;
        public string thumbpath;
        public string previewPath;
        public BaseThumbnailImage thumbnaildata;
        public IAttachmentData data;
        public bool IsRecovered;
    }
}
