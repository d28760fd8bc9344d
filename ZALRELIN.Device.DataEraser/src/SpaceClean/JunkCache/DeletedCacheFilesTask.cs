/*
 * Each cache kind set in the flags runs a DeleteCleanFilesTask over the matching CacheManager
 * list, and that sub-task reports each removed file with that kind. GetStep counts the same flags,
 * so every chosen list gets an equal share of progress. The sub-tasks run one after another, in a
 * fixed order.
 */
using System.Data.SQLite;
using Microsoft.Win32.SafeHandles;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    /// <summary>
    /// Deletes the files in each cache list picked by the kind flags, one sub-task per list.
    /// </summary>
    internal class DeletedCacheFilesTask : AsyncTask
    {
        private CacheManager owner;
        private CleanKind kind;

        public DeletedCacheFilesTask(CacheManager owner, CleanKind kind, SyncCompletedHandler completed, object usestate)
            : base(completed, usestate)
        {
            this.owner = owner;
            this.kind = kind;
        }

        protected override bool OnWork(object userstate)
        {
            // Each chosen list gets the same progress share, e.g. two lists get 0.5 each.
            double w = 1.0 / GetStep();

            // A flag counts only when all its bits are set in kind, so a value combining two kinds
            // runs both blocks, in this order.
            if ((kind & CleanKind.PhotoVideoCache) == CleanKind.PhotoVideoCache)
            {
                // The sub-task gets no callback or state of its own and reports through this
                // task's ExecuteTask.
                ExecuteTask(new DeleteCleanFilesTask(this.owner, CleanKind.PhotoVideoCache,
                    owner.PhotoVideoCaches, null, null),
                    CleanKind.PhotoVideoCache.ToString(), CleanKind.PhotoVideoCache, w);
            }

            if ((kind & CleanKind.iTunesMediaSync) == CleanKind.iTunesMediaSync)
            {
                ExecuteTask(new DeleteCleanFilesTask(this.owner, CleanKind.iTunesMediaSync,
                    owner.iTunesMediaCaches, null, null),
                    CleanKind.iTunesMediaSync.ToString(), CleanKind.iTunesMediaSync, w);
            }

            if ((kind & CleanKind.iTunesPhotosSync) == CleanKind.iTunesPhotosSync)
            {
                ExecuteTask(new DeleteCleanFilesTask(this.owner, CleanKind.iTunesPhotosSync,
                    owner.iTunesPhotoCaches, null, null),
                    CleanKind.iTunesPhotosSync.ToString(), CleanKind.iTunesPhotosSync, w);
            }

            // The results of ExecuteTask are not checked, so a cancelled delete still returns true
            // here.
            return true;
        }

        /// <summary>
        /// Must test the same flags as OnWork; with none set it returns 0, making w infinite,
        /// though no sub-task then runs.
        /// </summary>
        private int GetStep()
        {
            int step = 0;
            if ((kind & CleanKind.PhotoVideoCache) == CleanKind.PhotoVideoCache)
            {
                step++;
            }

            if ((kind & CleanKind.iTunesMediaSync) == CleanKind.iTunesMediaSync)
            {
                step++;
            }

            if ((kind & CleanKind.iTunesPhotosSync) == CleanKind.iTunesPhotosSync)
            {
                step++;
            }

            return step;
        }
    }
}
