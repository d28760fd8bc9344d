namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A row of sms.db's message table, with the number of its handle.</summary>
    public class SmsRecord : DataRecord
    {
        public int Id;
        public string Number;
        public string Body;
        public string Subject;
        public double Date;
        public int FromMe;
        public int IsRead;
        public string ContactId;
    }
}
