using System.Drawing;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A page of Safari's history in the backup.</summary>
    internal class BrowserHistory : DataItem<HistoryRecord>, IBrowserHistory
    {
        public BrowserHistory(HistoryRecord record)
            : base(record)
        {
        }

        public int Id
        {
            get { return this.Record.Id; }
        }

        public string Url
        {
            get { return this.Record.Url; }
        }

        public string Title
        {
            get { return this.Record.Title; }
            set { this.Record.Title = value; }
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }
    }
}
