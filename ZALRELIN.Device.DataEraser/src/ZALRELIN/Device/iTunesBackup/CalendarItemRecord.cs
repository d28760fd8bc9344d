namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A row of Calendar.sqlitedb's CalendarItem table: an event (entity_type 2) or a reminder (3).</summary>
    public class CalendarItemRecord : DataRecord
    {
        public int Id;
        public string Summary;
        public double StartDate;
        public double EndDate;
        public int CalendarId;
        public string CalendarName;
        public string SyncId;
        public string AccountName;
        public string AccountType;
    }
}
