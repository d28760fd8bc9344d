namespace ZALRELIN.Device
{
    public interface ICalendarManager : IMobileResManager, IMobileSync
    {
        ICalendarList Calendars { get; }
        ICalendarEventList Events { get; }
    }
}
