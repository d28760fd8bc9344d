/*
 * Removes bookmark rows from a SQLite bookmarks table through SqliteHelper, given an IBookmark.
 * For a folder other than the bookmark bar, GetAllChildrenIds first walks the folder tree, and
 * each descendant row is deleted one by one before the item's own row. The instance owns the
 * helper and must be disposed to release it.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

using ZALRELIN.Common.Data;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    internal class EraserBookmarkDB : IDisposable
    {
        private SqliteHelper helper;
        private string dbPath;

        private const string DeleteBookmarsSql = "delete from bookmarks where id = @id";
        private const string SelectFolderChildrenBookmarksSql = "select id from bookmarks where parent = @id and type = 0";
        private const string SelectFolderChildrenFolderSql = "select id from bookmarks where parent = @id and type = 1";

        public EraserBookmarkDB(string dbpath, Version ver)
        {
            this.dbPath = dbpath;
            helper = new SqliteHelper(this.dbPath);
        }

        public void Dispose()
        {
            if (helper != null)
            {
                helper.Dispose();
            }
        }

        /// <summary>
        /// Returns true when every delete ran. If the child lookup or any delete throws, it logs
        /// the error and returns false at the first exception; rows deleted before that point are
        /// not restored by this method.
        /// </summary>
        public bool DeletItem(IBookmark item)
        {
            try
            {
                // The children of a bookmark-bar folder are left in place. For such a folder, and
                // for a plain bookmark, only the item's own row is removed below.
                if (item.Type == BookmarkType.Folder && item.Kind != BookmarkKind.Bookmarkbar)
                {

                    foreach (int iid in this.GetAllChildrenIds(item.Id))
                    {
                        SQLiteParameter[] cSqlParams = new SQLiteParameter[]
                        {
                            new SQLiteParameter("@id", iid)
                        };

                        this.helper.ExecuteNonQuery(DeleteBookmarsSql, cSqlParams);
                    }
                }

                SQLiteParameter[] sqlParams = new SQLiteParameter[]
                {
                    new SQLiteParameter("@id", item.Id)
                };

                this.helper.ExecuteNonQuery(DeleteBookmarsSql, sqlParams);
            }
            catch (Exception e)
            {
                Loger.WriteLine("Eraser bookmark DeletItem failed: ", e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Collects ids depth-first: the direct type 0 children, then the direct type 1 children,
        /// then the contents of each subfolder by recursion. For example, folder 1 holding bookmark
        /// 2 and folder 3, where folder 3 holds bookmark 4, yields [2, 3, 4]. The same parameter
        /// array serves both queries.
        /// </summary>
        private List<int> GetAllChildrenIds(int folderId)
        {
            List<int> ids = new List<int>();

            SQLiteParameter[] sqlParams = new SQLiteParameter[]
            {
                new SQLiteParameter("@id", folderId)
            };

            List<int> bookmarkIds = this.helper.ExecuteIntList(SelectFolderChildrenBookmarksSql, sqlParams);
            ids.AddRange(bookmarkIds);

            List<int> folderIds = this.helper.ExecuteIntList(SelectFolderChildrenFolderSql, sqlParams);
            ids.AddRange(folderIds);

            foreach (int fid in folderIds)
            {
                ids.AddRange(this.GetAllChildrenIds(fid));
            }
            return ids;
        }
    }
}
