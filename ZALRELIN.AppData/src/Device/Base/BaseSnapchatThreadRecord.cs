using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A Snapchat conversation record.
    /// </summary>
    public class BaseSnapchatThreadRecord : BaseMsgThreadRecord
    {
        public string conversationId;
        public string displayName;
    }
}
