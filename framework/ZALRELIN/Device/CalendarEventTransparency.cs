namespace ZALRELIN.Device
{
    /// <summary>
    /// Whether an event shows its time as busy; values as the phones store them.
    /// </summary>
    public enum CalendarEventTransparency
    {
    }
}
