namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A reminder, given in minutes before its event.
    /// </summary>
    internal class BaseReminderItemRecord : DataRecord
    {
        public int id;
        public long minutes;
        public int eventId;
    }
}
