/*
 * Owns the single list of large files for the space-clean feature. Load empties that list and
 * starts a scan task that fills it; Clean starts a deletion task over that same list, while
 * CleanLargeFiles deletes whatever list the caller passes. TotalSize is the list's running total,
 * so it drops as deleted files leave the list.
 */
using System;
using Microsoft.Win32.SafeHandles;

using ZALRELIN;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.SpaceClean.LargeFile;

namespace ZALRELIN.Device.DataEraser.SpaceClean
{
    internal class LargeFileManager : ILargeFilesManager, ISpaceCleanSync
    {
        private SpaceCleanManager owner;
        private CleanFileList fileList;

        public LargeFileManager(SpaceCleanManager owner)
        {
            this.owner = owner;
            this.fileList = new CleanFileList(this.owner);
        }

        #region ILargeFileManager members

        /// <summary>
        /// kind is not used.
        /// </summary>
        public IAsyncTask Load(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            this.fileList.Clear();

            LoadLargeFilesTask task = new LoadLargeFilesTask(this, fileList, completed, userstate);
            task.Start();
            return task;
        }

        public IAsyncTask CleanLargeFiles(ICleanFileList fileList, SyncCompletedHandler completed, object userstate)
        {
            DeletedLargeFilesTask task = new DeletedLargeFilesTask(this, fileList, completed, userstate);
            task.Start();
            return task;
        }

        public IAsyncTask Clean(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            DeletedLargeFilesTask task = new DeletedLargeFilesTask(this, fileList, completed, userstate);
            task.Start();
            return task;
        }
        #endregion

        #region Public properties

        public ICleanFileList FileList
        {
            get { return this.fileList; }
        }

        public Int64 TotalSize
        {
            get { return this.fileList.TotalSize; }
        }

        public SpaceCleanManager Owner
        {
            get { return this.owner; }
        }

        #endregion
    }
}
