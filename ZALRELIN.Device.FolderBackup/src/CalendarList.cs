/*
 * Holds the calendars of a read-only folder backup. OnLoad only clears the list, so loading never
 * yields calendars from the backup file. Add creates calendars with ids from a private counter,
 * and Find returns the first calendar with a given id or null.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
    class CalendarList : ReadWriteSyncItemList<Calendar, ICalendar>, ICalendarList
    {
        CalendarManager owner;
        int maxId;
        public CalendarList(CalendarManager manager)
        {
            this.owner = manager;
        }

        #region CalendarItemList Members
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            ListClear();
            return true;
        }

        public ICalendar Add()
        {
            Calendar calendar = new Calendar(this.owner);
            // maxId starts at 0, so the first added calendar gets Id 1 and the second 2; the
            // counter belongs to this list instance.
            calendar.Id = ++maxId;
            this.Add(calendar);

            return calendar;

        }

        public ICalendar Find(int id)
        {
            using (var e = GetEnumerator())
            {
                while (e.MoveNext())
                {
                    ICalendar calendar = e.Current;
                    if (calendar.Id == id)
                    {
                        return calendar;
                    }
                }
            }

            return null;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            throw new NotSupportedException();
        }
        public override MobileSyncSupports SyncSupports
        {
            get
            {
                return MobileSyncSupports.Read;
            }
        }

        #endregion
    };
}
