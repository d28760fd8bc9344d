using System;
using System.Data;

namespace ZALRELIN.Device.FolderBackup.Data
{
    /// <summary>
    /// Calendar events of an old backup (Calendar.dat); reminders and attendees hold the Id of
    /// their event.
    /// </summary>
    public class CalendarDataSet : DataSet
    {
        public CalendarDataSet()
            : base("CalendarDataSet")
        {
            Tables.Add(CalEvents = new TypedTable<CalEventsRow>("CalEvents", "Id", typeof(int), "CalendarId", typeof(int),
                "CalendarName", "Account", "AccountType", "Title", "Desc", "Place", "Notes", "TimeZone",
                "StartTime", typeof(DateTime), "EndTime", typeof(DateTime), "EndRepeatTime", typeof(DateTime),
                "Duration", typeof(TimeSpan), "AllDay", typeof(bool), "HasAlarm", typeof(bool), "Repeat", typeof(int),
                "Status", typeof(int), "Visibility", typeof(int), "IsTransparency", typeof(int)));
            DataTable reminders = new TypedTable<RemindersRow>("Reminders", "EventId", typeof(int), "Minutes", typeof(long));
            DataTable attendees = new TypedTable<AttendeesRow>("Attendees", "EventId", typeof(int), "Name", "Email");
            foreach (DataTable table in new DataTable[] { reminders, attendees })
            {
                Tables.Add(table);
                Relations.Add("CalEvents_" + table.TableName, CalEvents.Columns["Id"], table.Columns["EventId"], false);
            }
        }

        public TypedTable<CalEventsRow> CalEvents { get; private set; }

        public class CalEventsRow : TypedRow
        {
            internal CalEventsRow(DataRowBuilder builder) : base(builder) { }

            public int CalendarId { get { return Get<int>("CalendarId"); } }
            public string CalendarName { get { return Get<string>("CalendarName"); } }
            public string Account { get { return Get<string>("Account"); } }
            public string AccountType { get { return Get<string>("AccountType"); } }
            public string Title { get { return Get<string>("Title"); } }
            public string Desc { get { return Get<string>("Desc"); } }
            public string Place { get { return Get<string>("Place"); } }
            public string Notes { get { return Get<string>("Notes"); } }
            public string TimeZone { get { return Get<string>("TimeZone"); } }
            public DateTime StartTime { get { return Get<DateTime>("StartTime"); } }
            public DateTime EndTime { get { return Get<DateTime>("EndTime"); } }
            public DateTime EndRepeatTime { get { return Get<DateTime>("EndRepeatTime"); } }
            public TimeSpan Duration { get { return Get<TimeSpan>("Duration"); } }
            public bool AllDay { get { return Get<bool>("AllDay"); } }
            public bool HasAlarm { get { return Get<bool>("HasAlarm"); } }
            public int Repeat { get { return Get<int>("Repeat"); } }
            public int Status { get { return Get<int>("Status"); } }
            public int Visibility { get { return Get<int>("Visibility"); } }
            public int IsTransparency { get { return Get<int>("IsTransparency"); } }

            public bool IsTitleNull() { return IsNull("Title"); }
            public bool IsDescNull() { return IsNull("Desc"); }
            public bool IsPlaceNull() { return IsNull("Place"); }
            public bool IsNotesNull() { return IsNull("Notes"); }
            public bool IsTimeZoneNull() { return IsNull("TimeZone"); }
            public bool IsDurationNull() { return IsNull("Duration"); }
            public bool IsIsTransparencyNull() { return IsNull("IsTransparency"); }

            public RemindersRow[] GetRemindersRows() { return (RemindersRow[])GetChildRows("CalEvents_Reminders"); }
            public AttendeesRow[] GetAttendeesRows() { return (AttendeesRow[])GetChildRows("CalEvents_Attendees"); }
        }

        public class RemindersRow : TypedRow
        {
            internal RemindersRow(DataRowBuilder builder) : base(builder) { }

            public long Minutes { get { return Get<long>("Minutes"); } }
        }

        public class AttendeesRow : TypedRow
        {
            internal AttendeesRow(DataRowBuilder builder) : base(builder) { }

            public string Name { get { return Get<string>("Name"); } }
            public string Email { get { return Get<string>("Email"); } }
        }
    }
}
