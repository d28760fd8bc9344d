/*
 * Presents one calendar event through ICalendarEvent, with its own reminder and attendee lists.
 * Loaded events copy every field of a BB10CalendarEventItem into the shared record in ParseEvent;
 * events created at run time start empty with a random id.
 */
using System;
using ZALRELIN.Device.Base;
using ZALRELIN.Common.Data;
using System.Data.SQLite;

namespace ZALRELIN.Device.BlackBerry
{
    class CalendarEvent : BaseCalendarEvent<BaseCalendarEventRecord>, ICalendarEvent
    {
        private CalendarManager owner;
        private CalendarReminderList reminders;
        private CalendarAtteneesList attendees;

        public CalendarEvent(CalendarManager owner)
        {
            this.owner = owner;
            this.reminders = new CalendarReminderList();
            this.attendees = new CalendarAtteneesList();

            // A non-negative id from a Random seeded with a fresh Guid's hash; only this
            // constructor makes one, loaded events keep the database id.
            Record.Id = new Random(Guid.NewGuid().GetHashCode()).Next();
        }

        public CalendarEvent(CalendarManager owner, BB10CalendarEventItem eventItem)
        {
            this.owner = owner;
            this.reminders = new CalendarReminderList();
            this.attendees = new CalendarAtteneesList();

            ParseEvent(eventItem);
        }

        /// <summary>
        /// Expects AttendeeArray to be non-null, as CalendarDB always sets it; ReminderArray may be
        /// null and is checked.
        /// </summary>
        private void ParseEvent(BB10CalendarEventItem eventItem)
        {
            Record.AccountName = eventItem.AccountName;
            Record.AccountType = eventItem.AccountType;
            Record.AllDay = eventItem.AllDay;

            foreach (BB10EventAttendeeItem item in eventItem.AttendeeArray)
            {
                CalendarAttendeeItem attendeeItem = new CalendarAttendeeItem(item);
                this.attendees.Add(attendeeItem);
            }

            Record.CalendarId = eventItem.CalendarId;
            Record.CalendarName = eventItem.CalendarName;
            Record.Description = eventItem.Description;
            Record.Duration = eventItem.Duration;
            Record.EndTime = eventItem.EndTime;

            Record.HasAlarm = eventItem.HasAlarm;
            // Record.Id must be set before the reminders below, which take it as their event id.
            Record.Id = eventItem.Id;
            Record.Interval = eventItem.Interval;
            Record.Notes = eventItem.Notes;
            Record.Place = eventItem.Place;

            if (eventItem.ReminderArray != null)
            {
                foreach(BB10ReminderItem item in eventItem.ReminderArray)
                {
                    CalendarReminderItem reminderItem = new CalendarReminderItem(Record.Id, item);
                    this.reminders.Add(reminderItem);
                }
            }

            Record.Repeat = eventItem.Repeat;
            Record.RepeatCount = eventItem.RepeatCount;
            // RepeatEndTime keeps whatever Kind it had: UTC when parsed from UNTIL, unconverted
            // when taken from rrule_end_date.
            Record.RepeatUtilTime = eventItem.RepeatEndTime;
            Record.StartTime = eventItem.StartTime;
            Record.Status = eventItem.Status;
            Record.SyncId = eventItem.SyncId;
            Record.Title = eventItem.Title;
            Record.Visibility = eventItem.Visiblility;

            // -1 marks an event with no parent; OriginID and OriginDate stay at their record
            // defaults then.
            if (eventItem.parentId != -1) {
                Record.OriginID = eventItem.parentId;
                Record.OriginDate = eventItem.parentDateTime;
            }
        }

        #region ICalendarEventData Members

        /// <summary>
        /// Both lists are created in the constructors and exposed directly, so changes through them
        /// alter this event.
        /// </summary>
        public ICalendarReminderList Reminders
        {
            get { return this.reminders; }
        }

        public ICalendarAttendeeList Attendees
        {
            get { return this.attendees; }
        }
        #endregion
    }//class CalendarEvent
}//namespace ZALRELIN.Device.BlackBerry
