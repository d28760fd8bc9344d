/*
 * Serves the calendar section of a read-only folder backup and owns one CalendarList and one
 * CalendarEventList. Load runs both lists' load tasks together under a MultiAsyncTask, and
 * OnLoaded records the outcome in syncState. The event list reads its rows from DataContext, which
 * parses the backup's calendar XML file on first use. Writing operations throw, and SyncVersion
 * adds up the versions of both lists.
 */
using System;
using System.IO;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    class CalendarManager : ICalendarManager
    {
        #region Fields
        public const string CalendarManagerName = "Calendar.dat";
        internal BackupDevice device;
        SyncState syncState;

        CalendarList calendarList;
        CalendarEventList calendarEventList;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public CalendarManager(BackupDevice device)
        {
            this.device = device;
            this.calendarList = new CalendarList(this);
            this.calendarEventList = new CalendarEventList(this);
        }

        #region ICalendarManager Members

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            // Set before the tasks start, so a caller reading SyncState during the load sees
            // Syncing.
            this.syncState = SyncState.Syncing;

            // OnLoaded is the manager's own completion handler; the caller's completed handler and
            // userState are passed to the MultiAsyncTask alongside it.
            MultiAsyncTask ma = new MultiAsyncTask(this.OnLoaded, completed, null, userState);
            ma.Add(calendarList.GetLoadTask(null, null));
            ma.Add(calendarEventList.GetLoadTask(null, null));
            ma.Start();
            return ma;
        }

        private void OnLoaded(object sender, SyncCompletedEventArgs e)
        {
            // Only SyncResult.Success counts; any other result sets Failed.
            if (e.Result == SyncResult.Success)
            {
                this.syncState = SyncState.Success;
                return;
            }

            this.syncState = SyncState.Failed;
        }

        public SyncState SyncState { get { return this.syncState; } }

        public int SyncVersion
        {
            get
            {
                // The sum changes whenever either list's version changes; for example, versions 2
                // and 3 give 5.
                return this.calendarList.SyncVersion + this.calendarEventList.SyncVersion;
            }
        }

        public MobileSyncSupports SyncSupports
        {
            get
            {
                // The old backup device is read only, so only reading is reported.
                return MobileSyncSupports.Read;
            }
        }

        public IAsyncTask ClearAll(SyncCompletedHandler callback, object userState)
        {
            throw new NotSupportedException("Old BackupDevice is read Only");
        }

        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
        {
            throw new InvalidOperationException("Old BackupDevice is read Only");
        }
        #endregion

        CalendarDataSet dataContext;
        internal CalendarDataSet DataContext
        {
            get
            {
                // The file is parsed once and the result cached. If the file is missing the field
                // stays null, so the next read checks for the file again. IgnoreSchema skips any
                // inline schema and reads the data into the typed tables.
                if (dataContext == null)
                {
                    string path = Path.Combine(device.Path, CalendarManagerName);
                    if (File.Exists(path))
                    {
                        dataContext = new CalendarDataSet();
                        dataContext.ReadXml(path, System.Data.XmlReadMode.IgnoreSchema);
                    }
                }
                return dataContext;
            }
        }

        #region ICalendarManager Members

        public ICalendarList Calendars
        {
            get { return calendarList; }
        }

        public ICalendarEventList Events
        {
            get { return calendarEventList; }
        }

        #endregion

        public MobileSyncMethods SupportSyncMethods
        {
            get { throw new NotSupportedException(); }
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }
    }
}
