/*
 * Deletes a list of cache files from the device through its file service, reporting progress as it
 * goes. Each file is deleted, removed from the list and announced to the SpaceCleanManager tagged
 * with the task's kind. Unless the task was cancelled, the list is cleared at the end.
 */
using System.Data.SQLite;
using Microsoft.Win32.SafeHandles;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    internal class DeleteCleanFilesTask : AsyncTask
    {
        private CacheManager owner;
        private ICleanFileList fileList;
        private CleanKind Kind;

        public DeleteCleanFilesTask(CacheManager owner, CleanKind Kind, ICleanFileList fileList, 
                                    SyncCompletedHandler completed, object usestate)
            : base(completed, usestate)
        {
            this.owner = owner;
            this.fileList = fileList;
            this.Kind = Kind;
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

                // Walks from the end so that removing the current entry does not shift the indexes
                // still to be visited.
                for (int i = this.fileList.Count - 1; i >= 0; i--)
                {
                    ICleanFile file = this.fileList[i];
                    if (IsCancelled)
                    {
                        success = false;
                        break;
                    }

                    fileSystem.DeleteFile(file.FullName);
                    fileList.Remove(file);
                    owner.Owner.OnChangeItemHandle(new CleanContentChangedEventArgs(file, Kind), null);

                    // Progress is reported before stepping, so with 4 files the reports are 0, 25,
                    // 50 and 75; nothing is reported once RemainingProgressPercentage reaches 98.
                    if (RemainingProgressPercentage < 98)
                    {
                        base.OnProgress(steppos);
                        steppos += weight;
                    }
                }
            }

            // Runs even when the loop was skipped, emptying the list whenever the task was not
            // cancelled.
            if (!IsCancelled)
            {
                fileList.Clear();
            }

            return success;
        }
    }
}
