/*
 * Keeps a source path and one bookmark list that is built with a reference back to this manager;
 * the public and interface Bookmarks properties both return that same list. Load and GetLoadTask
 * pass the work to the list, and GetLoadTask fixes the load kind to browser data and the way to
 * file.
 */
using System;

namespace ZALRELIN.Device.AppData.Data.Chrome {
    public class ChromeBookmarksManager : IChromeBookMarkManager, IBrowserMarkManager, IMobileResManager, IDisposable {
        readonly ChormeBookmarkList bookmarks;
        string sourcePath;

        public ChromeBookmarksManager(string sourcePath) {
            this.sourcePath = sourcePath;
            this.bookmarks = new ChormeBookmarkList(this);
        }

        public ChormeBookmarkList Bookmarks {
            get {
                return this.bookmarks;
            }
        }

        IBookmarkList IBrowserMarkManager.Bookmarks {
            get {
                return this.bookmarks;
            }
        }

        public string SourcePath {
            get { return this.sourcePath; }
        }

        /// <summary>
        /// Only the stored path changes: the existing list is kept, not rebuilt.
        /// </summary>
        public void UpdateSourcePath(string sourcePath) {
            this.sourcePath = sourcePath;
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState) {
            return this.bookmarks.Load(completed, userState);
        }

        internal AsyncTask GetLoadTask(
            SyncCompletedHandler completed,
            object userState) {
            return this.bookmarks.GetLoadTask(
                SyncLoadKind.BrowserDataLoad,
                MobileResLoadWay.File,
                completed,
                userState);
        }

        public void Dispose() {
        }
    }
}
