using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>Starts the work of an item as a task and reports its end to the item handler.</summary>
    internal static class ArchiveTask
    {
        public static IAsyncTask Run(Func<bool> work, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask((t, s) => work(), null, completed, userState);
            task.Start();
            return task;
        }

        public static IAsyncTask Run(Func<AsyncTask, bool> work, object item, SyncItemCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask((t, s) => work(t), null, null, userState);
            if (completed != null)
            {
                task.Completed += (sender, e) => completed(sender, new SyncItemCompletedEventArgs(e.UserState, item, e.Result, e.ErrorCode, e.ErrorText, SyncItemAction.None));
            }
            task.Start();
            return task;
        }
    }
}
