namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// Message list filter.
    /// </summary>
    public enum SMSShowType      
    {
        AllSMS,       // Show all the short message
        UnReadSMS     // Show unread short message
    }
}
