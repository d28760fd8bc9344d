/*
 * Holds the calendar events of a read-only folder backup. OnLoad clears the list and builds one
 * CalendarEvent per CalEvents row of the manager's data set, raising maxId to the highest id seen.
 * Add then gives new events the following ids. Find scans the list, and saving throws.
 */
using System;
using ZALRELIN.Device.FolderBackup.Data;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
    class CalendarEventList : ReadWriteSyncItemList<CalendarEvent, ICalendarEvent>, ICalendarEventList
    {
        private const string CalendarListName = "CalendarEvent.list";
        CalendarManager owner;
        int maxId;
        public CalendarEventList(CalendarManager manager)
        {
            this.owner = manager;
        }

        #region ICalendarList Members

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            this.ListClear();

            // A missing backup file leaves DataContext null, so the list stays empty while the
            // load still returns true.
            CalendarDataSet source = owner.DataContext;
            if (source != null)
            {
                foreach (CalendarDataSet.CalEventsRow row in source.CalEvents)
                {
                    CalendarEvent evt = new CalendarEvent(owner, row);
                    // maxId only grows here and ListClear does not reset it, so after a reload it
                    // stays at least as high as before.
                    if (evt.Id > maxId) maxId = evt.Id;
                    this.ListAdd(evt);
                    evt.AcceptChanges();
                }
            }
            return true;
        }

        /// <summary>
        /// ids continue after the highest event id seen in this list.
        /// </summary>
        public ICalendarEvent Add()
        {
            CalendarEvent evt = new CalendarEvent(owner);
            evt.Id = ++maxId;
            this.Add(evt);
            return evt;
        }
        #endregion

        public ICalendarEvent Find(int id)
        {
            using (var e = this.GetEnumerator())
            {
                // Linear scan that returns the first event with the id, or null when none has it.
                while (e.MoveNext())
                {
                    ICalendarEvent evt = e.Current;
                    if (evt.Id == id)
                    {
                        return evt;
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
    }
}
