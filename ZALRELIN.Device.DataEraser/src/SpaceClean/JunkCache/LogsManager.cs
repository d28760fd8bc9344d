/*
 * Manages system-log cleanup around one CleanFileList that both tasks share. Load clears it and
 * starts LoadLogSyncTask to fill it; Clean starts DeleteLogSyncTask to delete whatever the list
 * holds at that moment. Both start their task at once and return it while it runs, and neither
 * uses the kind argument. TotalSize is read from the same list.
 */
using ZALRELIN.Device.IOS;
using ZALRELIN.Common;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    internal class LogsManager : ILogManager, ISpaceCleanSync
    {
        CleanFileList fileList = null;
        SpaceCleanManager owner = null;
        public LogsManager(SpaceCleanManager owner)
        {
            this.owner = owner;
            fileList = new CleanFileList(owner);
        }

        public IAsyncTask Load(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            LogList.Clear();

            LoadLogSyncTask task = new LoadLogSyncTask(owner, fileList, completed, userstate);
            task.Start();

            return task;
        }

        public IAsyncTask Clean(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            DeleteLogSyncTask task = new DeleteLogSyncTask(owner, fileList, completed, userstate);
            task.Start();

            return task;
        }

        public ICleanFileList LogList
        {
            get { return fileList; }
        }

        public long TotalSize
        {
            get { return fileList.TotalSize; }
        }
    }
}
