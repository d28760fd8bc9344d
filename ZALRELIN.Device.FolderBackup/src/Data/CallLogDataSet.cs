using System;
using System.Data;

namespace ZALRELIN.Device.FolderBackup.Data
{
    /// <summary>
    /// Call history of an old backup (CallLog.dat).
    /// </summary>
    public class CallLogDataSet : DataSet
    {
        public CallLogDataSet()
            : base("CallLogDataSet")
        {
            Tables.Add(CallLog = new TypedTable<CallLogRow>("CallLog", "Id", typeof(int), "Number", "Time", typeof(DateTime),
                "Duration", typeof(TimeSpan), "CallType", typeof(int)));
        }

        public TypedTable<CallLogRow> CallLog { get; private set; }

        public class CallLogRow : TypedRow
        {
            internal CallLogRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string Number { get { return Get<string>("Number"); } }
            public DateTime Time { get { return Get<DateTime>("Time"); } }
            public TimeSpan Duration { get { return Get<TimeSpan>("Duration"); } }
            public int CallType { get { return Get<int>("CallType"); } }
        }
    }
}
