using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A Kik thread record.
    /// </summary>
    public class BaseKikChatRecord : BaseMsgThreadRecord
    {
        public int flag;
    }
}
