/*
 * Deletes the files in a given clean-file list from the device one by one, reporting progress. A
 * file leaves the list, and a LargeFiles change is announced, only when the device reports that
 * the deletion succeeded, so files that failed stay listed. Cancelling stops the loop and makes
 * the task return false.
 */
using Microsoft.Win32.SafeHandles;
using System.Collections.Generic;

using ZALRELIN;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;


namespace ZALRELIN.Device.DataEraser.SpaceClean.LargeFile
{
    internal class DeletedLargeFilesTask : AsyncTask
    {
        private LargeFileManager owner;
        private ICleanFileList fileList;

        public DeletedLargeFilesTask(LargeFileManager owner, ICleanFileList fileList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.fileList = fileList;
        }

        protected override bool OnWork(object userstate)
        {
            return this.DeletedCleanFiles(owner.Owner.Device.BaseDevice.FileService);
        }

        private bool DeletedCleanFiles(AFCFileService fileSystem)
        {
            bool success = true;
            if (fileSystem != null && this.fileList != null && this.fileList.Count > 0)
            {
                double steppos = 0;
                double weight = 100.0 / this.fileList.Count;

                // Iterates from the end so that removals do not shift entries not yet visited.
                for (int i = this.fileList.Count - 1; i >= 0; i--)
                {
                    ICleanFile file = this.fileList[i];
                    if (IsCancelled)
                    {
                        success = false;
                        break;
                    }

                    if (fileSystem.DeleteFile(file.FullName))
                    {
                        fileList.Remove(file);
                        owner.Owner.OnChangeItemHandle(new CleanContentChangedEventArgs(file, CleanKind.LargeFiles), null);
                    }

                    // Reported before stepping, at 100 divided by the starting count per file, and
                    // suppressed once RemainingProgressPercentage reaches 98.
                    if (RemainingProgressPercentage < 98)
                    {
                        base.OnProgress(steppos);
                        steppos += weight;
                    }
                }
            }
            return success;
        }
    }
}
