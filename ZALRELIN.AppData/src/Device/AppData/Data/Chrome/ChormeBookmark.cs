/*
 * Represents one Chrome bookmark built on the shared bookmark base, and keeps a reference to the
 * bookmarks manager that created it. A new bookmark is built by filling the base record's fields,
 * while a loaded bookmark wraps a record that already exists.
 */
using System;
using System.Windows.Forms;

using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Chrome
{
    public class ChormeBookmark : BaseBookmark<BaseBookmarkRecord>
    {
        #region Fields
        private readonly ChromeBookmarksManager owner;

        #endregion

        #region Constructors
        /// <summary>
        /// Writes title, parent, url and type straight into the base record; no id is set here,
        /// because the list assigns one after the bookmark is added.
        /// </summary>
        public ChormeBookmark(ChromeBookmarksManager owner, string title, string url, int parentId, BookmarkType type)
        {
            this.owner = owner;
            this.Record.title = title;
            this.Record.parentid = parentId;
            this.Record.url = url;
            this.Record.type = type;
        }

        internal ChormeBookmark(ChromeBookmarksManager owner, BaseBookmarkRecord record)
            :base(record)
        {
            this.owner = owner;
        }
        #endregion

        #region NotWorkyYet
        public bool IsLocal
        {
            get;
            set;
        }

        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
