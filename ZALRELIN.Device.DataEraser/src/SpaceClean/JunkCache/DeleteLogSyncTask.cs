/*
 * Deletes the collected log files through a file service opened on the named AFC service, removing
 * each entry from the shared list and reporting it to the manager as it goes.
 */
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    internal class DeleteLogSyncTask : AsyncTask
    {
        const string ServiceName = "com.apple.crashreportcopymobile";

        SpaceCleanManager owner = null;
        CleanFileList fileList = null;

        public DeleteLogSyncTask(SpaceCleanManager owner, CleanFileList fileList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.fileList = fileList;
        }

        protected override bool OnWork(object userstate)
        {
            using (AFCFileService fileSystem = new AFCFileService(owner.Device.BaseDevice, ServiceName))
            {
                this.DeletedCleanFiles(fileSystem);
            }

            return true;
        }

        bool DeletedCleanFiles(AFCFileService fileSystem)
        {
            bool isSuccessed = true;

            if (fileSystem != null && fileList != null && fileList.Count > 0)
            {
                double progress = 0;
                double increment = 100.0 / fileList.Count;
                // Walks from the last entry down, so removing the current entry never shifts the
                // entries still to be visited.
                for (int i = fileList.Count - 1; i >= 0; i--)
                {
                    var currentitem = fileList[i];

                    if (this.IsCancelled)
                    {
                        // On cancel this method's result is false and the unvisited entries stay
                        // in the list; OnWork still returns true.
                        isSuccessed = false;
                        break;
                    }

                    // The entry is removed from the list and reported whatever DeleteFile does.
                    fileSystem.DeleteFile(currentitem.FullName);

                    fileList.Remove(currentitem);

                    owner.OnChangeItemHandle(new CleanContentChangedEventArgs(currentitem, CleanKind.SystemLog), null);

                    if (base.RemainingProgressPercentage < 98)
                    {
                        this.OnProgress(progress);
                        progress += increment;
                    }
                }
            }

            // Cleared only when not cancelled, so a cancelled run keeps the entries it did not
            // reach.
            if (!this.IsCancelled)
            {
                fileList.Clear();
            }

            return isSuccessed;
        }
    }
}
