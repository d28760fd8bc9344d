namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A conversation of a chat app's database.</summary>
    public class ChatThreadRecord : DataRecord
    {
        public int Id;
        public string Name;
        public string UID;
    }
}
