namespace ZALRELIN.Device
{
    /// <summary>
    /// The user's answer to an event invitation; values as the phones store them.
    /// </summary>
    public enum CalendarEventInviteStatus
    {
    }
}
