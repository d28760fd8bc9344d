using System;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class CallItemList : ArchiveList<CallItem, ICallItem, CallRecord>, ICallItemList
    {
        public CallItemList(ArchiveDevice device)
            : base(device, "CallLog.xml")
        {
        }

        public ICallItem Add(string number, DateTime time, TimeSpan duration, CallType calltype)
        {
            CallRecord record = this.NewRecord();
            record.Number = number;
            record.Time = time;
            record.Duration = duration.TotalSeconds;
            record.CallType = (int)calltype;
            return this.AddNew(record);
        }

        public ICallItem Find(int id)
        {
            return this.FindItem(id);
        }

        protected override CallItem CreateItem(CallRecord record)
        {
            return new CallItem(this, record);
        }
    }
}
