namespace ZALRELIN.Device
{
    /// <summary>
    /// A reminder of the phone's reminders app.
    /// </summary>
    public interface IReminder : IDataItem, IRecoveryDataItem
    {
        int Id { get; }
        string Description { get; }
    }
}
