using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A LINE message record.
    /// </summary>
    public class BaseLineMessageRecord : BaseMsgItemRecord
    {
        public int status;
        public int readcount;
        public bool isAttachment;
        public string attachmentid;
        public double latitude;
        public double longitude;
    }
}
