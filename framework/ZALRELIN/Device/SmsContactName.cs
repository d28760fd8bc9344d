namespace ZALRELIN.Device
{
    /// <summary>
    /// A number of a message thread and the contact found for it.
    /// </summary>
    public class SmsContactName
    {
        public int ContactId;
        public string ContactName;
        public string Number;
    }
}
