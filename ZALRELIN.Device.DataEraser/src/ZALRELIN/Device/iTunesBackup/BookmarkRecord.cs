namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A row of Safari's Bookmarks.db.</summary>
    public class BookmarkRecord : DataRecord
    {
        public int Id;
        public string Title;
        public string Url;
        public int Type;
        public int SpecialId;
    }
}
