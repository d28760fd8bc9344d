namespace ZALRELIN.Device.Backup.Archive
{
    internal class Calendar : ArchiveItem<CalendarRecord>, ICalendar, IMobileAssignable
    {
        public Calendar(IArchiveStore store, CalendarRecord record)
            : base(store, record)
        {
        }

        public string Title
        {
            get { return this.Record.Title; }
            set { this.Record.Title = value; }
        }

        public string AccountName
        {
            get { return this.Record.AccountName; }
            set { this.Record.AccountName = value; }
        }

        public string AccountType
        {
            get { return this.Record.AccountType; }
            set { this.Record.AccountType = value; }
        }

        public void Assign(object source)
        {
            ICalendar calendar = (ICalendar)source;
            this.Title = calendar.Title;
            this.AccountName = calendar.AccountName;
            this.AccountType = calendar.AccountType;
        }
    }
}
