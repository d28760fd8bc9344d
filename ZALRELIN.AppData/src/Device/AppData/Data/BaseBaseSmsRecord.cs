using System;

namespace ZALRELIN.Device.AppData.Data
{
    /// <summary>
    /// Shared fields for an SMS record; time is a DateTime, number a string.
    /// </summary>
    class BaseBaseSmsRecord : DataRecord
    {
        public int contactid;
        public int id;
        public bool locked;
        public string number;
        public bool read;
        public SmsSendState sendstate;
        public SmsType smstype;
        public string subject;
        public string text;
        public DateTime time;
    }
}
