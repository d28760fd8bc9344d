namespace ZALRELIN.Device.Backup.Archive
{
    internal class CalendarEventList : ArchiveList<CalendarEvent, ICalendarEvent, CalendarEventRecord>, ICalendarEventList
    {
        public CalendarEventList(ArchiveDevice device)
            : base(device, "CalendarEvents.xml")
        {
        }

        public ICalendarEvent Add()
        {
            return this.AddNew(this.NewRecord());
        }

        public ICalendarEvent Find(int id)
        {
            return this.FindItem(id);
        }

        protected override CalendarEvent CreateItem(CalendarEventRecord record)
        {
            return new CalendarEvent(this, record);
        }
    }
}
