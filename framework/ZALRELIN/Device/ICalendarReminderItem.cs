namespace ZALRELIN.Device
{
    public interface ICalendarReminderItem : IDataItem
    {
        long Minutes { get; set; }
    }
}
