using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A LINE thread record.
    /// </summary>
    public class BaseLineChatRecord : BaseMsgThreadRecord
    {
        public string mid;
    }
}
