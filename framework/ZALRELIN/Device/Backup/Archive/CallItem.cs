using System;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class CallItem : ArchiveItem<CallRecord>, ICallItem
    {
        public CallItem(IArchiveStore store, CallRecord record)
            : base(store, record)
        {
        }

        public string Number
        {
            get { return this.Record.Number; }
        }

        public DateTime Time
        {
            get { return this.Record.Time; }
        }

        public TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(this.Record.Duration); }
        }

        public CallType CallType
        {
            get { return (CallType)this.Record.CallType; }
        }
    }
}
