using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A Kik message record.
    /// </summary>
    public class BaseKikMessageRecord : BaseMsgItemRecord
    {
        public int flag;
        public int status;
        public int systemstate;
        public string uid;
        public DateTime recvtime;
    }
}
