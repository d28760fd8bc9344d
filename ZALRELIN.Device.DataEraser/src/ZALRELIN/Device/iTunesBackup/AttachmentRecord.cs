namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A row of sms.db's attachment table.</summary>
    public class AttachmentRecord : DataRecord
    {
        public int Id;
        public string Path;
        public string MimeType;
        public long Size;
        public string Title;
        public double Date;
    }
}
