/*
 * Holds the calendar events of one CalendarManager and reports their sync state. Loading is handed
 * to the manager, which reads events together with calendars; saving goes through the base list's
 * Save, with a handler that marks the list re-synced once a save completes.
 */
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.BlackBerry
{
    internal class CalendarEventList : DataItemList<CalendarEvent, ICalendarEvent>, ICalendarEventList
    {
        private SyncState syncState;
        private CalendarManager owner;

        internal CalendarEventList(CalendarManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Clearing also drops the sync state back to NoSynced, so only a later completed save sets
        /// ReSynced again.
        /// </summary>
        internal void Reset()
        {
            this.syncState = SyncState.NoSynced;
            this.ListClear();
        }

        private void OnSaveItems(object sender, SyncCompletedEventArgs e)
        {
            // Any other result leaves the state as it was.
            if (e.Result == SyncResult.Completed)
            {
                syncState = SyncState.ReSynced;
            }
        }

        #region IMobileListSync Members

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.ItemByItem; }
        }

        public SyncState SyncState
        {
            get { return this.syncState; }
        }

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.ReadSupport | MobileSyncSupports.WriteSupport; }
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            // The events are read with the calendars, by the manager.
            return owner.Load(completed, userState);
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            // Delegate combination runs OnSaveItems before the caller's handler, so syncState is
            // already updated when completed is called; completed may be null.
            return Save(new SyncCompletedHandler(OnSaveItems) + completed, null, userState);
        }

        #endregion IMobileListSync Members

        #region ICalendarList Members

        /// <summary>
        /// New events get a random id and no other fields set.
        /// </summary>
        public ICalendarEvent Add()
        {
            CalendarEvent calendaritem = new CalendarEvent(owner);
            Add(calendaritem);
            return calendaritem;
        }

        ICalendarEvent ICalendarEventList.Find(int id)
        {
            return this.Find(id);
        }

        public CalendarEvent Find(int id)
        {
            foreach (CalendarEvent item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            // First match by id, or null.
            return null;
        }
        #endregion
    }//class CalendarEventList : DataItemList<CalendarEvent>, ICalendarEventList
}//namespace ZALRELIN.Device.BlackBerry
