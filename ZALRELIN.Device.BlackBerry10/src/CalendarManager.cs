/*
 * Fills the calendar and event lists from the device's BB10 calendar database when a read sync
 * runs, through the OnLoad hook of ReadSync. Each database item is wrapped as a Calendar or
 * CalendarEvent with this manager as owner. Save and ClearAll return null instead of a task, and
 * PrepareSave throws.
 */
using System;
using System.Diagnostics;

namespace ZALRELIN.Device.BlackBerry
{
    class CalendarManager : ZALRELIN.Device.Base.ReadSync, ICalendarManager
    {
        BlackBerry10Device device;
        CalendarList calendarList;
        CalendarEventList eventList;
        public CalendarManager(BlackBerry10Device device)
        {
            this.device = device;
            calendarList = new CalendarList(this);
            eventList = new CalendarEventList(this);
        }
        
        #region ICalendarManager Members

        public ICalendarList Calendars
        {
            get { return calendarList; }
        }

        public ICalendarEventList Events
        {
            get { return eventList; }
        }

        #endregion
        
        #region IMobileResManager Members

        public MobileSyncMethods SupportSyncMethods
        {
            get { return Device.MobileSyncMethods.Read | Device.MobileSyncMethods.Write; }
        }

        /// <summary>
        /// Returns null, so no task is started and no save takes place.
        /// </summary>
        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            return null;
        }

        public IAsyncTask ClearAll(SyncCompletedHandler callback, object userState)
        {
            return null;
        }

        /// <summary>
        /// Runs only when device.AllowLoadData is true. Otherwise it returns false and leaves both
        /// lists as they were. Both lists are cleared before the database is read, so repeated
        /// loads don't accumulate duplicates.
        /// </summary>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            bool ret = false;
            if (device.AllowLoadData)
            {
                calendarList.Clear();
                eventList.Clear();
                // This call must run before the two arrays below are read.
                device.CalendarDB.GetCalendarListAndEvents();
                foreach(BB10CalendarItem bbCalItem in device.CalendarDB.BB10CalendarArray)
                {
                    Calendar calendar = new Calendar(this, bbCalItem);
                    calendarList.Add(calendar);
                }
                
                foreach(BB10CalendarEventItem bbCalEvtItem in device.CalendarDB.BB10CalendarEventArray)
                {
                    CalendarEvent evt = new CalendarEvent(this, bbCalEvtItem);
                    eventList.Add(evt);
                }
                Trace.Flush();
                ret = true;
            }
            return ret;
        }

        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
