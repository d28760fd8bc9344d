/*
 * Wraps one event attendee in the shared data-item record, built either from a loaded
 * BB10EventAttendeeItem or from a name and email added at run time, and exposes it through
 * ICalendarAttendeeItem.
 */
using System;

namespace ZALRELIN.Device.BlackBerry
{
    class CalendarAttendeeItem : DataItem<CalendarAttendeeItem.AttendeeRecord>, ICalendarAttendeeItem
    {
        public class AttendeeRecord : DataRecord
        {
            public int id;
            public string name;
            public string email;

        }//class AttendeeRecord : DataRecord

        public CalendarAttendeeItem(string name, string email)
        {
            // New attendees get a non-negative id from a Random seeded with a fresh Guid's hash,
            // so each call has its own seed instead of a time-based one.
            Record.id = new Random(Guid.NewGuid().GetHashCode()).Next();
            Record.name = name;
            Record.email = email;
        }

        public CalendarAttendeeItem(BB10EventAttendeeItem attendee)
        {
            Record.id = attendee.Id;
            Record.name = attendee.Name;
            Record.email = attendee.Email;
        }
        #region ICalendarAttendeeItem Members

        /// <summary>
        /// Read-only because the id comes from the database row or the constructor's random value.
        /// </summary>
        public int Id
        {
            get { return Record.id; }
        }

        public string Name
        {
            get
            {
                return Record.name;
            }
            set
            {
                Record.name = value;
            }
        }

        public string Email
        {
            get
            {
                return Record.email;
            }
            set
            {
                Record.email = value;
            }
        }
        #endregion
    }//class CalendarAttendeeItem : DataItem<>, ICalendarAttendeeItem
}//namespace ZALRELIN.Device.BlackBerry
