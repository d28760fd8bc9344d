using System;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A call of the backup's call history.</summary>
    internal class CallItem : DataItem<CallRecord>, ICallItem
    {
        private readonly bool since2001;

        public CallItem(CallRecord record, bool since2001)
            : base(record)
        {
            this.since2001 = since2001;
        }

        public int Id
        {
            get { return this.Record.Id; }
        }

        public string Number
        {
            get { return this.Record.Number; }
        }

        public DateTime Time
        {
            get { return this.since2001 ? BackupTime.From2001(this.Record.Date) : DateTimeUtils.DateTimeFrom1970(this.Record.Date).ToLocalTime(); }
        }

        public TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(this.Record.Duration); }
        }

        public CallType CallType
        {
            get { return this.Record.Originated != 0 ? CallType.Outgoing : this.Record.Answered != 0 ? CallType.Incoming : CallType.Missed; }
        }
    }
}
