using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A call log entry over its record.
    /// </summary>
    internal abstract class BaseCalllog<T> : DataItem<T>, ICallItem
        where T : BaseCalllogRecord, new()
    {
        public int Id
        {
            get { return Record.id; }
        }

        public string Number
        {
            get { return Record.number; }
        }

        public DateTime Time
        {
            get { return Record.time; }
        }

        public TimeSpan Duration
        {
            get { return Record.duration; }
        }

        public CallType CallType
        {
            get { return Record.calltype; }
        }
    }
}
