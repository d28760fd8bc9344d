namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A note of the notes database.</summary>
    public class NoteRecord : DataRecord
    {
        public int Id;
        public string Title;
    }
}
