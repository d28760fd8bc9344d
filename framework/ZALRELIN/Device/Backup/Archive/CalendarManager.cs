namespace ZALRELIN.Device.Backup.Archive
{
    internal class CalendarManager : ArchiveManager, ICalendarManager
    {
        private readonly CalendarList calendars;
        private readonly CalendarEventList events;

        public CalendarManager(ArchiveDevice device)
            : base(device)
        {
            this.calendars = new CalendarList(device);
            this.events = new CalendarEventList(device);
        }

        public ICalendarList Calendars
        {
            get { return this.calendars; }
        }

        public ICalendarEventList Events
        {
            get { return this.events; }
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return LoadAll(task, this.calendars, this.events);
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return SaveAll(task, this.calendars, this.events);
        }

        protected override bool OnClear(AsyncTask task, object userState)
        {
            return this.events.Erase() && this.calendars.Erase();
        }
    }
}
