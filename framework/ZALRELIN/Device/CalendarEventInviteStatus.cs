namespace ZALRELIN.Device
{
    public enum CalendarEventInviteStatus
    {
    }
}
