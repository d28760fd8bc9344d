namespace ZALRELIN.Device
{
    public enum CalendarEventVisibility
    {
        Private = 2,
        Public = 3
    }
}
