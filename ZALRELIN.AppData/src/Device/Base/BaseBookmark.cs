using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A bookmark over its record; read-only.
    /// </summary>
    public class BaseBookmark<T> : DataItem<T>, IBookmark
        where T : BaseBookmarkRecord, new()
    {
        public BaseBookmark()
        {
        }

        public BaseBookmark(T record)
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

        public BookmarkType Type
        {
            get { return this.Record.type; }
        }

        public BookmarkKind Kind
        {
            get { return this.Record.kind; }
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }
    }
}
