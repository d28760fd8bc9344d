namespace ZALRELIN.Device.Base.VoiceMemo
{
    /// <summary>A row of the voice memos database.</summary>
    public class BaseIOSRecordingRecord : DataRecord
    {
        public int Id;
        public string Path;
        public string Title;
        public double Date;
        public double Duration;
    }
}
