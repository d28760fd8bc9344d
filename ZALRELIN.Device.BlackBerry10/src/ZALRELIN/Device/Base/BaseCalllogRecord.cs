using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// One call of a call log.
    /// </summary>
    internal class BaseCalllogRecord : DataRecord
    {
        public int id;
        public string number;
        public DateTime time;
        public TimeSpan duration;
        public CallType calltype;
        public int contactid;
        public bool read;
    }
}
