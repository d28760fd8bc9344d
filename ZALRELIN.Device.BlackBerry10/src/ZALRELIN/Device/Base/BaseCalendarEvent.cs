using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A calendar event over its record.
    /// </summary>
    internal abstract class BaseCalendarEvent<T> : DataItem<T>, ICalendarEvent
        where T : BaseCalendarEventRecord, new()
    {
        public int Id
        {
            get { return Record.Id; }
            set { Record.Id = value; }
        }

        public string AccountName
        {
            get { return Record.AccountName; }
            set { Record.AccountName = value; }
        }

        public string AccountType
        {
            get { return Record.AccountType; }
            set { Record.AccountType = value; }
        }

        public string Title
        {
            get { return Record.Title; }
            set { Record.Title = value; }
        }

        public DateTime StartTime
        {
            get { return Record.StartTime; }
            set { Record.StartTime = value; }
        }

        public DateTime EndTime
        {
            get { return Record.EndTime; }
            set { Record.EndTime = value; }
        }

        public int CalendarId
        {
            get { return Record.CalendarId; }
            set { Record.CalendarId = value; }
        }

        public string CalendarName
        {
            get { return Record.CalendarName; }
            set { Record.CalendarName = value; }
        }

        public string SyncId
        {
            get { return Record.SyncId; }
            set { Record.SyncId = value; }
        }
    }
}
