namespace ZALRELIN.Device
{
    public enum CalendarEventTransparency
    {
    }
}
