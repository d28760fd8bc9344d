namespace ZALRELIN.Device.iTunesBackup
{
    internal class BrowserMarkManager : IBrowserMarkManager
    {
        public BrowserMarkManager(iTunesBackupDevice device)
        {
            this.Bookmarks = new BookmarkList(device);
        }

        public IBookmarkList Bookmarks { get; private set; }
    }
}
