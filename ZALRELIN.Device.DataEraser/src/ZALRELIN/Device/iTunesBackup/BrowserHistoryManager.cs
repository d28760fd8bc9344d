namespace ZALRELIN.Device.iTunesBackup
{
    internal class BrowserHistoryManager : IBrowserHistoryManager
    {
        public BrowserHistoryManager(iTunesBackupDevice device)
        {
            this.Histories = new BrowserHistoryList(device);
        }

        public IBrowserHistoryList Histories { get; private set; }
    }
}
