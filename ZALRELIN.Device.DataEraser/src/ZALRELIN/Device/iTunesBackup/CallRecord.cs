namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A row of the call history (ZCALLRECORD from iOS 8, call before).</summary>
    public class CallRecord : DataRecord
    {
        public int Id;
        public string Number;
        public double Date;
        public double Duration;
        public int Originated;
        public int Answered;
    }
}
