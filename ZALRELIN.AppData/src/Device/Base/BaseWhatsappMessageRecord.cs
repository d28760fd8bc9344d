using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A WhatsApp message record.
    /// </summary>
    public class BaseWhatsappMessageRecord : BaseMsgItemRecord
    {
        public int docid;
        public int flag;
        public int parentmsgid;
        public int sort;
        public string stanzaid;
        public bool IsRecovered;

        public RecoveryDataItemState RecoveryState
        {
            get { return this.IsRecovered ? RecoveryDataItemState.Recovered : RecoveryDataItemState.Normal; }
        }
    }
}
