
/*
 * Abstract folder item that keeps its title, category and attribute flags in a typed record and
 * saves itself on a background task. Save wraps the subclass's OnSaveWork in an AsyncTask and
 * starts it at once. When the task finishes, a Success result accepts the record's changes, and
 * the caller's per-item callback is then given the outcome together with this folder. The base
 * work method does nothing and returns false, so subclasses override it to do the save.
 */
namespace ZALRELIN.Device.Quavilor
{
    internal abstract class BaseFolder<T> : DataItem<T> where T : BaseFolderRecord, new()
    {
        protected abstract FileManager FileManager { get; }

        public BaseFolder()
        {
            // Every folder starts with the thumbnail, path, MIME type and extension flags and the
            // Custom category; the named constructor runs this first and then overwrites the
            // category.
            Record.Attributes = MediaAttributes.HasThumbnail | MediaAttributes.HasPath | MediaAttributes.HasMimeType | MediaAttributes.HasExtension;
            Record.Category = MediaFolderCategory.Custom;
        }

        public BaseFolder(string name, MediaFolderCategory category)
            : this()
        {
            Record.Title = name;
            Record.Category = category;
        }


        #region IMobileSaveAsync Members

        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
        {
            SyncCompletedHandler completed = delegate(object sender, SyncCompletedEventArgs e)
            {
                if (e.Result == SyncResult.Success)
                {
                    // AcceptChanges is reached only on Success, so after a failed save the edits
                    // stay unaccepted.
                    AcceptChanges();
                }

                if (callback != null)
                {
                    // The callback is optional; with null the save still runs and only the change
                    // acceptance happens.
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
            return false;
        }
        #endregion

        #region IMobileFolder

        public string Title { get { return Record.Title; } set { Record.Title = value; } }
        public MediaFolderCategory Category { get { return Record.Category; } }

        public MediaAttributes Attributes { get { return Record.Attributes; } }

        #endregion
    }
}
