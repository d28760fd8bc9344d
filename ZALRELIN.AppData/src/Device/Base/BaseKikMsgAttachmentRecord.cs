using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A Kik attachment record.
    /// </summary>
    public class BaseKikMsgAttachmentRecord : BaseLocalAttachmentRecord
    {
        public string previewPath;
    }
}
