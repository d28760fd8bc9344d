using System;
using System.Drawing;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A browser history entry over its record; read-only.
    /// </summary>
    [Serializable]
    public class BaseBrowserHistory<T> : DataItem<T>, IBrowserHistory
        where T : BaseBrowserHistoryRecord, new()
    {
        public BaseBrowserHistory()
        {
        }

        public BaseBrowserHistory(T record)
            : base(record)
        {
        }

        public int Id
        {
            get { return this.Record.id; }
            set { this.Record.id = value; }
        }

        public string Title
        {
            get { return this.Record.title; }
            set { this.Record.title = value; }
        }

        public string Url
        {
            get { return this.Record.url; }
        }

        public DateTime VisitTime
        {
            get { return this.Record.visittime; }
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        /// <summary>A history entry keeps no picture.</summary>
        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return null;
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }
    }
}
