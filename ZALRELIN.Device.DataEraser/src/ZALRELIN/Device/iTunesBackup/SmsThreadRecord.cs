namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A row of sms.db's chat table.</summary>
    public class SmsThreadRecord : DataRecord
    {
        public int Id;
        public string Number;
        public string Name;
    }
}
