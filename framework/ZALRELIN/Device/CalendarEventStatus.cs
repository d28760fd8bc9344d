namespace ZALRELIN.Device
{
    public enum CalendarEventStatus
    {
        Tentative,
        Confirmed
    }
}
