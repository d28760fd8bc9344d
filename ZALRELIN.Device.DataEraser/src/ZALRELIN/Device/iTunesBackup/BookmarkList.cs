using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>Safari's bookmarks and folders in the backup (the root row left out).</summary>
    internal class BookmarkList : BackupDBList<Bookmark, IBookmark>, IBookmarkList
    {
        public BookmarkList(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get { return this.Device.BackupDirectoryInfo.BookmarkDBFullPath; }
        }

        protected override void Read(SqliteHelper db)
        {
            foreach (BookmarkRecord record in db.ExecuteDataList<BookmarkRecord>(
                "select id as Id, title as Title, url as Url, type as Type, ifnull(special_id, 0) as SpecialId from bookmarks where id <> 0 order by id"))
            {
                this.ListAdd(new Bookmark(record));
            }
        }
    }
}
