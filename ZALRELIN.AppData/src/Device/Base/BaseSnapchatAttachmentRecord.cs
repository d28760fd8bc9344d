using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A Snapchat attachment record.
    /// </summary>
    public class BaseSnapchatAttachmentRecord : BaseLocalAttachmentRecord
    {
    }
}
