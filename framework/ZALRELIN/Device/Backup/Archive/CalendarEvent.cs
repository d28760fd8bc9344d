using System;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class CalendarEvent : ArchiveItem<CalendarEventRecord>, ICalendarEvent, IMobileAssignable
    {
        public CalendarEvent(IArchiveStore store, CalendarEventRecord record)
            : base(store, record)
        {
        }

        public string Title
        {
            get { return this.Record.Title; }
            set { this.Record.Title = value; }
        }

        public DateTime StartTime
        {
            get { return this.Record.StartTime; }
            set { this.Record.StartTime = value; }
        }

        public DateTime EndTime
        {
            get { return this.Record.EndTime; }
            set { this.Record.EndTime = value; }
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

        /// <summary>Copies the event of another device; its calendar id is the caller's to set.</summary>
        public void Assign(object source)
        {
            ICalendarEvent e = (ICalendarEvent)source;
            this.Title = e.Title;
            this.StartTime = e.StartTime;
            this.EndTime = e.EndTime;
            this.CalendarId = e.CalendarId;
            this.CalendarName = e.CalendarName;
            this.SyncId = e.SyncId;
            this.AccountName = e.AccountName;
            this.AccountType = e.AccountType;
        }
    }
}
