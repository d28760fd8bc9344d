using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A Snapchat message record.
    /// </summary>
    public class BaseSnapchatMessageRecord : BaseMsgItemRecord
    {
        public int contentType;
        public byte[] contentBlob;
        public SnapchatMsgType snapMsgType;
        public CallType calltype;
        public TimeSpan duration;
    }
}
