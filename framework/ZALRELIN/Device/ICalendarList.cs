namespace ZALRELIN.Device
{
    public interface ICalendarList : IMobileList<ICalendar>, IDataItemList, IMobileListSync
    {
        ICalendar Add();
        ICalendar Find(int id);
    }
}
