/*
 * Keeps calendar reminders and attendees as in-memory lists whose items get random integer ids on
 * Add. Each list implements its interface's Find explicitly by forwarding to a typed public Find.
 * That Find scans in list order and returns the first item whose id matches, or null when none
 * does.
 */
using System;
using ZALRELIN.Device.FolderBackup.Data;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;

namespace ZALRELIN.Device.FolderBackup
{
    class CalendarReminderList : DataItemList<CalendarReminderItem, ICalendarReminderItem>, ICalendarReminderList
    {
        private readonly Random random = new Random();

        public CalendarReminderList()
        {
        }

        #region ICalendarReminderList Members

        public ICalendarReminderItem Add(long minutes)
        {
            // The id is random, so two items can get the same id and Find then returns the earlier
            // one. The list keeps one Random, so calls close together do not reuse a seed.
            CalendarReminderItem item = new CalendarReminderItem(random.Next(), minutes);
            // The item is added before it is returned, so the caller can read the id it was given
            // and find it again by that id.
            Add(item);
            return item;
        }

        ICalendarReminderItem ICalendarReminderList.Find(int id)
        {
            return Find(id);
        }

        /// <summary>
        /// This is a linear scan: for a list of n items, a missing id costs n comparisons and
        /// yields null.
        /// </summary>
        public CalendarReminderItem Find(int id)
        {
            foreach (CalendarReminderItem r in this)
            {
                if (r.Id == id)
                    return r;
            }
            return null;
        }
        #endregion
    }

    class CalendarAttendeeItem : DataItem<AttendeeRecord>, ICalendarAttendeeItem
    {
        /// <summary>
        /// The constructor writes straight into the backing record, so the getters read what was
        /// passed here; Id has no setter afterwards.
        /// </summary>
        public CalendarAttendeeItem(int id, string name, string email)
        {
            Record.Id = id;
            Record.Name = name;
            Record.Email = email;
        }

        #region ICalendarAttendeeItem Members

        public int Id
        {
            get { return Record.Id; }
        }

        public string Name
        {
            get
            {
                return Record.Name;
            }
            set
            {
                Record.Name = value;
            }
        }

        public string Email
        {
            get { return Record.Email; }
            set { Record.Email = value; }
        }

        #endregion
    }

    class CalendarAttendeeList : DataItemList<CalendarAttendeeItem, ICalendarAttendeeItem>, ICalendarAttendeeList
    {
        /// <summary>
        /// Attendees use the same id scheme as reminders. Next yields a non-negative value below
        /// int.MaxValue, duplicates are possible, and Find then returns the earlier item.
        /// </summary>
        private readonly Random random = new Random();

        public CalendarAttendeeList()
        {
        }

        #region ICalendarAttendeeList Members

        public ICalendarAttendeeItem Add(string name, string email)
        {
            CalendarAttendeeItem item = new CalendarAttendeeItem(random.Next(), name, email);
            Add(item);
            return item;
        }

        ICalendarAttendeeItem ICalendarAttendeeList.Find(int id)
        {
            return Find(id);
        }

        public CalendarAttendeeItem Find(int id)
        {
            foreach (CalendarAttendeeItem r in this)
            {
                if (r.Id == id)
                    return r;
            }
            return null;
        }

        #endregion
    }
}
