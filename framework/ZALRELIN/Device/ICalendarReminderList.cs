namespace ZALRELIN.Device
{
    public interface ICalendarReminderList : IMobileList<ICalendarReminderItem>, IDataItemList
    {
        ICalendarReminderItem Find(int id);
    }
}
