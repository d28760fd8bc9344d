/*
 * Represents one calendar event of a folder backup, keeping its fields in a CalendarEventRecord
 * held by the DeviceObject base plus its own reminder and attendee lists. The row constructor
 * fills the record from a CalEventsRow of the CalendarDataSet read from the backup file, converts
 * stored times to local time, and copies the child reminder and attendee rows. The plain
 * constructor gives an empty event for CalendarEventList.Add. Most properties read and write the
 * record directly, while a few return fixed values.
 */
using System;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    class CalendarEvent : DeviceObject<CalendarEventRecord>, ICalendarEvent
    {
        CalendarManager owner;
        CalendarReminderList reminders;
        CalendarAttendeeList attendees;

        /// <summary>
        /// Both lists are created here, so every event, including an empty one, has non-null
        /// Reminders and Attendees.
        /// </summary>
        public CalendarEvent(CalendarManager manager)
        {
            this.owner = manager;
            reminders = new CalendarReminderList();
            attendees = new CalendarAttendeeList();
        }

        public CalendarEvent(CalendarManager owner, CalendarDataSet.CalEventsRow row)
            : this(owner)
        {
            Record.CalendarName = row.CalendarName;
            // Nullable columns are checked with their IsXxxNull methods first, because reading a
            // null column of a typed DataSet throws; a null column leaves the record field at its
            // initial value.
            if (!row.IsTimeZoneNull())
            {
                Record.TimeZone = row.TimeZone;
            }

            if (!row.IsDurationNull())
            {
                Record.Duration = row.Duration;
            }

            // CalendarId, account, the three times, AllDay, HasAlarm, Repeat, Status and
            // Visibility are read without a null check, so the row must hold values for them.
            Record.CalendarId = row.CalendarId;
            Record.AccountName = row.Account;
            Record.AccountType = row.AccountType;
            // ToLocalTime treats a value of unspecified kind as UTC; start, end and repeat-until
            // are each converted the same way.
            Record.StartTime = row.StartTime.ToLocalTime();
            Record.EndTime = row.EndTime.ToLocalTime();
            Record.RepeatUntilTime = row.EndRepeatTime.ToLocalTime();

            // Integer columns are cast straight to the enum types, so a stored number with no
            // named member still becomes that enum value without error.
            if (!row.IsIsTransparencyNull())
                Record.IsTransparency = (CalendarEventTransparency)row.IsTransparency;

            if (!row.IsPlaceNull())
                Record.Place = row.Place;

            if (!row.IsDescNull())
                Record.Description = row.Desc;

            Record.AllDay = row.AllDay;
            Record.HasAlarm = row.HasAlarm;

            if (!row.IsNotesNull())
                Record.Notes = row.Notes;

            Record.Repeat = (CalendarEventRepeatType)row.Repeat;
            Record.Status = (CalendarEventStatus)row.Status;

            if (!row.IsTitleNull())
                Record.Title = row.Title;

            Record.Visibility = (CalendarEventVisibility)row.Visibility;

            // Each child reminder row adds its minute count, and each attendee row its name and
            // e-mail, in the order GetRemindersRows and GetAttendeesRows return them.
            foreach (CalendarDataSet.RemindersRow reminder in row.GetRemindersRows())
            {
                reminders.Add(reminder.Minutes);
            }

            foreach (CalendarDataSet.AttendeesRow attendee in row.GetAttendeesRows())
            {
                attendees.Add(attendee.Name, attendee.Email);
            }
        }

        #region CalendarEvent Members

        public string Title
        {
            get
            {
                return Record.Title;
            }
            set
            {
                Record.Title = value;
            }
        }

        public string Description
        {
            get
            {
                return Record.Description;
            }
            set
            {
                Record.Description = value;
            }
        }

        public string Place
        {
            get
            {
                return Record.Place;
            }
            set
            {
                Record.Place = value;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return Record.StartTime;
            }
            set
            {
                Record.StartTime= value;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return Record.EndTime;
            }
            set
            {
                Record.EndTime= value;
            }
        }

        public CalendarEventRepeatType Repeat
        {
            get
            {
                return Record.Repeat;
            }
            set
            {
                Record.Repeat= value;
            }
        }

        /// <summary>
        /// Interval, SyncId, RepeatCount and InviteStatus are not set from the row, so loaded
        /// events keep the record's initial values for them.
        /// </summary>
        public int Interval
        {
            get
            {
                return Record.Interval;
            }
            set
            {
                Record.Interval= value;
            }
        }

        public DateTime RepeatUntilTime
        {
            get
            {
                return Record.RepeatUntilTime;
            }
            set
            {
                Record.RepeatUntilTime= value;
            }
        }

        public string Notes
        {
            get
            {
                return Record.Notes;
            }
            set
            {
                Record.Notes= value;
            }
        }

        public int CalendarId
        {
            get
            {
                return Record.CalendarId;
            }
            set
            {
                Record.CalendarId= value;
            }
        }

        public string CalendarName
        {
            get
            {
                return Record.CalendarName;
            }
            set
            {
                Record.CalendarName= value;
            }
        }

        public string SyncId
        {
            get
            {
                return Record.SyncId;
            }
            set
            {
                Record.SyncId= value;
            }
        }

        public CalendarEventStatus Status
        {
            get
            {
                return Record.Status;
            }
            set
            {
                Record.Status= value;
            }
        }

        public bool HasAlarm
        {
            get
            {
                return Record.HasAlarm;
            }
            set
            {
                Record.HasAlarm= value;
            }
        }

        public CalendarEventVisibility Visibility
        {
            get
            {
                return Record.Visibility;
            }
            set
            {
                Record.Visibility= value;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return Record.Duration;
            }
            set
            {
                Record.Duration= value;
            }
        }

        public string TimeZone
        {
            get
            {
                return Record.TimeZone;
            }
            set
            {
                Record.TimeZone= value;
            }
        }

        public bool AllDay
        {
            get
            {
                return Record.AllDay;
            }
            set
            {
                Record.AllDay= value;
            }
        }

        public CalendarEventTransparency IsTransparency
        {
            get
            {
                return Record.IsTransparency;
            }
            set
            {
                Record.IsTransparency= value;
            }
        }

        public ICalendarReminderList Reminders { get { return reminders; } }

        public ICalendarAttendeeList Attendees { get { return attendees; } }

        /// <summary>
        /// These two are fixed: OriginID is always 0 and OriginDate always DateTime.MinValue.
        /// </summary>
        public int OriginID { get { return 0; } }

        public DateTime OriginDate { get { return DateTime.MinValue; } }

        public int RepeatCount { get { return Record.RepeatCount; } }

        public CalendarEventInviteStatus InviteStatus { get { return Record.InviteStatus; } }

        #endregion

        #region IIntIdKeyDataItem Members
        /// <summary>
        /// The row constructor does not set this Id, so a loaded event keeps the record's initial
        /// value; CalendarEventList reads it after construction to track its highest id.
        /// </summary>
        public int Id
        {
            get
            {
                return Record.Id;
            }
            set
            {
                Record.Id = value;
            }
        }

        #endregion

        #region IAccount Members

        /// <summary>
        /// AccountName and AccountType come from the row's Account and AccountType columns when
        /// loaded.
        /// </summary>
        public string AccountName
        {
            get
            {
                return Record.AccountName;
            }
            set
            {
                Record.AccountName = value;
            }
        }

        public string AccountType
        {
            get
            {
                return Record.AccountType;
            }
            set
            {
                Record.AccountType = value;
            }
        }
        #endregion
    }
}
