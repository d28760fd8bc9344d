/*
 * Abstract logical folder item whose record holds a path, title, category and attribute flags, and
 * which saves itself on a background task. The path constructor derives the title from the file
 * name and stores the path without leading slashes. Save runs OnSaveWork in an AsyncTask, accepts
 * changes when the result is Success and passes the outcome to an optional per-item callback. The
 * default work method returns true, and Kind is always Logical.
 */
using System;
using System.IO;


namespace ZALRELIN.Device.Quavilor
{
    internal abstract class MediaFolder<T> : DataItem<T> where T : MediaFolderRecord, new()
    {
        protected abstract FileManager FileManager { get; }

        public MediaFolder()
        {
            Record.Attributes = MediaAttributes.HasThumbnail | MediaAttributes.HasPath | MediaAttributes.HasMimeType | MediaAttributes.HasExtension;
        }

        public MediaFolder(string fullName, MediaFolderCategory category)
            : this()
        {
            // For "/Music/Rock.live" the title becomes "Rock" and the path "Music/Rock.live";
            // TrimStart removes every leading slash, and a null fullName throws here.
            Record.Title = System.IO.Path.GetFileNameWithoutExtension(fullName);
            Record.Path = fullName.TrimStart('/');
            Record.Category = category;
        }


        #region IMobileSaveAsync Members

        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
        {
            SyncCompletedHandler completed = delegate(object sender, SyncCompletedEventArgs e)
            {
                if (e.Result == SyncResult.Success)
                {
                    // Changes are accepted only on Success, before the callback runs, so the
                    // callback sees the accepted state.
                    AcceptChanges();
                }

                if (callback != null)
                {
                    callback(
                        sender,
                        new SyncItemCompletedEventArgs(
                        e.UserState,
                        this,
                        e.Result,
                        e.ErrorCode,
                        e.ErrorText,
                        SyncItemAction.None
                        )
                    );
                }
            };

            AsyncTaskWorkCallback callback2 = new AsyncTaskWorkCallback(OnSaveWork);
            AsyncTask asyncTask = new AsyncTask(callback2, null, completed, userState);
            asyncTask.Start();

            return asyncTask;
        }

        protected virtual bool OnSaveWork(AsyncTask task, object userState)
        {
            // Returns true without doing any work; subclasses override it to perform the actual
            // save.
            return true;
        }
        #endregion

        #region IMobileFolder

        public string Path { get { return Record.Path; } }


        public string Title { get { return Record.Title; } set { Record.Title = value; } }
        public MediaFolderCategory Category { get { return Record.Category; } }
        public MediaFolderKind Kind { get { return MediaFolderKind.Logical; } }
        public MediaAttributes Attributes { get { return Record.Attributes; } }

        #endregion
    }
}
