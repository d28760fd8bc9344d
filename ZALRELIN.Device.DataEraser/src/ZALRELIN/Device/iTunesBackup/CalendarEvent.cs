using System;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>An event of the backup's calendar.</summary>
    internal class CalendarEvent : DataItem<CalendarItemRecord>, ICalendarEvent
    {
        public CalendarEvent(CalendarItemRecord record)
            : base(record)
        {
        }

        public int Id
        {
            get { return this.Record.Id; }
            set { this.Record.Id = value; }
        }

        public string AccountName
        {
            get { return this.Record.AccountName; }
            set { this.Record.AccountName = value; }
        }

        public string AccountType
        {
            get { return this.Record.AccountType; }
            set { this.Record.AccountType = value; }
        }

        public string Title
        {
            get { return this.Record.Summary; }
            set { this.Record.Summary = value; }
        }

        public DateTime StartTime
        {
            get { return BackupTime.From2001(this.Record.StartDate); }
            set { this.Record.StartDate = DateTimeUtils.ToEpoch2001(value); }
        }

        public DateTime EndTime
        {
            get { return BackupTime.From2001(this.Record.EndDate); }
            set { this.Record.EndDate = DateTimeUtils.ToEpoch2001(value); }
        }

        public int CalendarId
        {
            get { return this.Record.CalendarId; }
            set { this.Record.CalendarId = value; }
        }

        public string CalendarName
        {
            get { return this.Record.CalendarName; }
            set { this.Record.CalendarName = value; }
        }

        public string SyncId
        {
            get { return this.Record.SyncId; }
            set { this.Record.SyncId = value; }
        }
    }
}
