namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A bookmark or folder of Safari in the backup.</summary>
    internal class Bookmark : DataItem<BookmarkRecord>, IBookmark
    {
        public Bookmark(BookmarkRecord record)
            : base(record)
        {
        }

        public int Id
        {
            get { return this.Record.Id; }
        }

        public string Title
        {
            get { return this.Record.Title; }
            set { this.Record.Title = value; }
        }

        public string Url
        {
            get { return this.Record.Url; }
        }

        public BookmarkType Type
        {
            get { return this.Record.Type == 1 ? BookmarkType.Folder : BookmarkType.Item; }
        }

        /// <summary>Safari's own folders have a special id; the bookmarks bar is one of them.</summary>
        public BookmarkKind Kind
        {
            get
            {
                if (this.Record.SpecialId == 0)
                {
                    return BookmarkKind.Preset;
                }
                return this.Record.Title == "BookmarksBar" ? BookmarkKind.Bookmarkbar : BookmarkKind.System;
            }
        }
    }
}
