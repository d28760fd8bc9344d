namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A page of Safari's history.</summary>
    public class HistoryRecord : DataRecord
    {
        public int Id;
        public string Url;
        public string Title;
    }
}
