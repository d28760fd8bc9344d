using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A LINE attachment record.
    /// </summary>
    public class BaseLineAttachmentRecord : BaseLocalAttachmentRecord
    {
        public string attachmentId;
    }
}
