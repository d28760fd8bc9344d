namespace ZALRELIN.Device
{
    public interface ICalendarAttendeeList : IMobileList<ICalendarAttendeeItem>, IDataItemList
    {
        ICalendarAttendeeItem Find(int id);
    }
}
