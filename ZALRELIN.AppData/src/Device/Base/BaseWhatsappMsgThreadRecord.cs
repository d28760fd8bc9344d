using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A WhatsApp thread record.
    /// </summary>
    public class BaseWhatsappMsgThreadRecord : BaseMsgThreadRecord
    {
        public string contactuid;
        public string contactwhatsappid;
        public int flag;
        public int groupid;
        public bool hidden;
        public string chatIcon;
        public bool IsRecovered;
    }
}
