namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A reminder of a calendar event over its record.
    /// </summary>
    internal abstract class BaseReminderItem<T> : DataItem<T>, ICalendarReminderItem
        where T : BaseReminderItemRecord, new()
    {
        public int Id
        {
            get { return Record.id; }
        }

        public long Minutes
        {
            get { return Record.minutes; }
            set { Record.minutes = value; }
        }
    }
}
