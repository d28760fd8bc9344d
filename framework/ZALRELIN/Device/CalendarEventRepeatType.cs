namespace ZALRELIN.Device
{
    /// <summary>
    /// Values as Android's calendar stores them.
    /// </summary>
    public enum CalendarEventRepeatType
    {
        NONE,
        Daily,
        Weekly,
        Monthly,
        Yearly
    }
}
