using System;
using System.Data;

namespace ZALRELIN.Device.FolderBackup.Data
{
    /// <summary>
    /// Message threads of an old backup (Message.sms); each message holds the Id of its thread.
    /// </summary>
    public class SmsDataSet : DataSet
    {
        public SmsDataSet()
            : base("SmsDataSet")
        {
            Tables.Add(SmsThread = new TypedTable<SmsThreadRow>("SmsThread", "Id", typeof(int), "Numbers", "Time", typeof(DateTime)));
            Tables.Add(Sms = new TypedTable<SmsRow>("Sms", "ThreadId", typeof(int), "Numbers", "Body",
                "SmsType", typeof(int), "Status", typeof(int), "Time", typeof(DateTime)));
            Relations.Add("SmsThread_Sms", SmsThread.Columns["Id"], Sms.Columns["ThreadId"], false);
        }

        public TypedTable<SmsThreadRow> SmsThread { get; private set; }

        public TypedTable<SmsRow> Sms { get; private set; }

        public class SmsThreadRow : TypedRow
        {
            internal SmsThreadRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string Numbers { get { return Get<string>("Numbers"); } }
            public DateTime Time { get { return Get<DateTime>("Time"); } }

            public SmsRow[] GetSmsRows() { return (SmsRow[])GetChildRows("SmsThread_Sms"); }
        }

        public class SmsRow : TypedRow
        {
            internal SmsRow(DataRowBuilder builder) : base(builder) { }

            public string Numbers { get { return Get<string>("Numbers"); } }
            public string Body { get { return Get<string>("Body"); } }
            public int SmsType { get { return Get<int>("SmsType"); } }
            public int Status { get { return Get<int>("Status"); } }
            public DateTime Time { get { return Get<DateTime>("Time"); } }
        }
    }
}
