/*
 * Carries one calendar event as CalendarDB.GetCalendarListAndEvents builds it from a database row,
 * and is read field by field by CalendarEvent.ParseEvent; it holds no logic beyond a short text
 * form for tracing.
 */
using System;

namespace ZALRELIN.Device.BlackBerry
{
    public class BB10CalendarEventItem : DataRecord
    {
        public string SyncId;
        public int Id;
        public string Title;
        public string Description;
        public int CalendarId;
        public string CalendarName;
        public int AccountId;
        public string AccountName;
        public string AccountType;
        public string Place;
        public string TimeZone;
        public DateTime StartTime;
        public DateTime EndTime;
        public int Interval;
        public string Notes;
        public CalendarEventStatus Status;
        public bool HasAlarm;
        public CalendarEventVisibility Visiblility;
        public TimeSpan Duration;
        public bool AllDay;
        public bool IsBusy;
        public int ReminderMinites;
        /// <summary>
        /// Null when the row had a negative reminder; otherwise holds one entry whose Id is the
        /// event id.
        /// </summary>
        public BB10ReminderItem[] ReminderArray;
        public BB10EventAttendeeItem[] AttendeeArray;
        public CalendarEventRepeatType Repeat;
        public DateTime RepeatEndTime;
        public int RepeatCount;
        public CalendarDB.EventDBItem EventDBItem;
        /// <summary>
        /// -1 when the event has no parent; parentDateTime is filled only otherwise.
        /// </summary>
        public int parentId;
        public DateTime parentDateTime;

        public override string ToString()
        {
            return string.Format("Id:{0}, CalendarId:{1}, Title:{2}, Place:{3}, Notes:{4}"
                , Id, CalendarId, Title, Place, Notes);
        }
    }
}
