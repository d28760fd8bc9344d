namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The calendar of the backup: its events, read from Calendar.sqlitedb.</summary>
    internal class CalendarManager : ICalendarManager, IMobileWayReadSync
    {
        private readonly CalendarEventList events;

        public CalendarManager(iTunesBackupDevice device)
        {
            this.events = new CalendarEventList(device);
        }

        public ICalendarList Calendars
        {
            get { return null; }
        }

        public ICalendarEventList Events
        {
            get { return this.events; }
        }

        public SyncState SyncState
        {
            get { return this.events.SyncState; }
        }

        public MobileSyncSupports SyncSupports
        {
            get { return this.events.SyncSupports; }
        }

        public int SyncVersion
        {
            get { return this.events.SyncVersion; }
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return this.events.Load(completed, userState);
        }

        public IAsyncTask Load(SyncLoadKind kind, MobileResLoadWay way, SyncCompletedHandler completed, object userState)
        {
            return this.events.Load(completed, userState);
        }

        public IAsyncTask Save(SyncCompletedHandler completed = null, object userState = null)
        {
            return new DummyAsyncTask(false, completed, userState);
        }
    }
}
