namespace ZALRELIN.Device
{
    public interface ICalendarAttendeeItem : IDataItem
    {
    }
}
