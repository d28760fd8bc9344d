using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// One calendar event. OriginID and OriginDate name the repeating event an exception belongs to.
    /// </summary>
    internal class BaseCalendarEventRecord : DataRecord
    {
        public int Id;
        public string SyncId;
        public string Title;
        public string Description;
        public string Place;
        public string Notes;
        public int CalendarId;
        public string CalendarName;
        public string AccountName;
        public string AccountType;
        public DateTime StartTime;
        public DateTime EndTime;
        public TimeSpan Duration;
        public bool AllDay;
        public bool HasAlarm;
        public int Interval;
        public CalendarEventStatus Status;
        public CalendarEventVisibility Visibility;
        public CalendarEventRepeatType Repeat;
        public int RepeatCount;
        public DateTime RepeatUtilTime;
        public int OriginID;
        public DateTime OriginDate;
    }
}
