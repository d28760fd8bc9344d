/*
 * Holds the Calendar objects that CalendarManager loads and exposes them as an ICalendarList that
 * advertises read-only syncing. Filling the list happens in the manager. The list's own Load and
 * Save throw NotSupportedException, and Add and Find work only on the local collection.
 */
using System;

using ZALRELIN.Device;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    class CalendarList : DataItemList<Calendar, ICalendar>, ICalendarList
    {
        CalendarManager owner;
        
        SyncState syncState;

        internal CalendarList(CalendarManager owner)
        {
            this.owner = owner;
        }
        
        /// <summary>
        /// Returns the state to SyncState.None and empties the list.
        /// </summary>
        internal void Reset()
        {
            syncState = SyncState.None;            
            ListClear();
        }
        
        #region IMobileListSync Members

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.Read; }
        }

        public SyncState SyncState
        {
            get { return syncState; }
        }
        
        public MobileSyncSupports SyncSupports
        {
            // Every support flag except AddNew and Delete.
            get { return MobileSyncSupports.All & ~MobileSyncSupports.AddNew & ~MobileSyncSupports.Delete; }
        } 
        
        #endregion
        
        #region ICalendarList Members
        /// <summary>
        /// Adds a blank calendar to the local list only. Nothing is written to the device.
        /// </summary>
        public ICalendar Add()
        {
            Calendar c = new Calendar(this.owner);
            Add(c);
            return c;
        }
        
        /// <summary>
        /// Linear scan that returns the first calendar with a matching id, or null.
        /// </summary>
        public ICalendar Find(int id)
        {
            foreach (Calendar c in this)
            {
                if (c.Id == id)
                {
                    return c;
                }
            }
            return null;
        }
        #endregion
        
        #region IMobileListSync Members

        /// <summary>
        /// Every list-level save and load entry point throws. Loading goes through CalendarManager
        /// instead.
        /// </summary>
        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }
        
        #endregion
    }
}
