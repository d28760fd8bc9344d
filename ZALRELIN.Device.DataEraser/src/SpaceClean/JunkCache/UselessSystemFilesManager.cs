/*
 * Manages cleanup of unneeded system files. Load resets the size total, clears the list and starts
 * LoadUselessTask with this manager and the last-use time; Clean starts DeletedUselessTask on the
 * same list. Both return the started task.
 */
using System;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    internal class UselessSystemFilesManager : IUselessSystemFilesManager, ISpaceCleanSync
    {
        SpaceCleanManager owner = null;
        CleanFileList fileList = null;
        long totalsize = 0;
        /// <summary>
        /// Holds DateTime.MinValue until SetLastUserTime is called; the load task receives whatever
        /// value is set when Load runs.
        /// </summary>
        DateTime lastUseTime;

        public UselessSystemFilesManager(SpaceCleanManager owner)
        {
            this.owner = owner;
            fileList = new CleanFileList(owner);
        }

        public void SetLastUserTime(DateTime lastUseTime)
        {
            this.lastUseTime = lastUseTime;
        }

        public IAsyncTask Load(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
             totalsize = 0;
            fileList.Clear();

            LoadUselessTask task = new LoadUselessTask(this, lastUseTime, completed, userstate);
            task.Start();

            return task;
        }

        public IAsyncTask Clean(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            DeletedUselessTask task = new DeletedUselessTask(this, fileList, completed, userstate);
            task.Start();

            return task;
        }

        public ICleanFileList UselessFiles
        {
            get { return fileList; }
        }

        /// <summary>
        /// Kept apart from the list's own total and settable, unlike in the other managers; Load
        /// resets it to 0.
        /// </summary>
        public long TotalSize
        {
            get { return totalsize; }
            set { totalsize = value; }
        }

        public SpaceCleanManager Owner
        {
            get { return owner; }
        }
    }
}
