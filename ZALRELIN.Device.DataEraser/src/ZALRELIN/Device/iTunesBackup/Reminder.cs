namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A reminder of the backup's Calendar.sqlitedb.</summary>
    internal class Reminder : DataItem<CalendarItemRecord>, IReminder
    {
        public Reminder(CalendarItemRecord record)
            : base(record)
        {
        }

        public int Id
        {
            get { return this.Record.Id; }
        }

        public string Description
        {
            get { return this.Record.Summary; }
        }
    }
}
