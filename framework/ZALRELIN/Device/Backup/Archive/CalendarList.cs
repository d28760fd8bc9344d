namespace ZALRELIN.Device.Backup.Archive
{
    internal class CalendarList : ArchiveList<Calendar, ICalendar, CalendarRecord>, ICalendarList
    {
        public CalendarList(ArchiveDevice device)
            : base(device, "Calendars.xml")
        {
        }

        public ICalendar Add()
        {
            return this.AddNew(this.NewRecord());
        }

        public ICalendar Find(int id)
        {
            return this.FindItem(id);
        }

        protected override Calendar CreateItem(CalendarRecord record)
        {
            return new Calendar(this, record);
        }
    }
}
