namespace ZALRELIN.Device
{
    /// <summary>
    /// The phone's reminders.
    /// </summary>
    public interface IReminderManager
    {
        IReminderList Reminders { get; }
    }
}
