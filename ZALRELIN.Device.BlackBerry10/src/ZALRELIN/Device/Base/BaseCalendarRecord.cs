namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// One calendar of an account.
    /// </summary>
    internal class BaseCalendarRecord : DataRecord
    {
        public int id;
        public string title;
        public string accountName;
        public string accountType;
    }
}
