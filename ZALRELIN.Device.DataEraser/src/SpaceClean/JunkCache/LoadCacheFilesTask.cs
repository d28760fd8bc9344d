/*
 * Loads the three cache lists of a CacheManager by running one sub-task per cache kind selected in
 * the kind flags. All three lists are emptied first, including those whose kind is not requested,
 * so unselected categories end up empty. GetStep counts the selected kinds, and each sub-task gets
 * an equal share of the progress.
 */
using System.Data.SQLite;
using Microsoft.Win32.SafeHandles;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    internal class LoadCacheFilesTask : AsyncTask
    {
        private CacheManager owner;
        private CleanKind kind;

        public LoadCacheFilesTask(CacheManager owner, CleanKind kind, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.kind = kind;
        }

        protected override bool OnWork(object userstate)
        {
            owner.iTunesMediaCaches.Clear();
            owner.iTunesPhotoCaches.Clear();
            owner.PhotoVideoCaches.Clear();

            // Example: PhotoVideoCache and iTunesMediaSync selected gives 2 steps and w = 0.5 for
            // each. With none selected the double division yields infinity instead of throwing,
            // and no sub-task runs to use it.
            double w = 1.0 / GetStep();
            // A flag counts only when all its bits are set in kind.
            if ((kind & CleanKind.PhotoVideoCache) == CleanKind.PhotoVideoCache)
            {
                ExecuteTask(new LoadPhotoVideoCacheTask(this.owner, owner.PhotoVideoCaches, null, null),
                    CleanKind.PhotoVideoCache.ToString(), CleanKind.PhotoVideoCache, w);
            }

            if ((kind & CleanKind.iTunesMediaSync) == CleanKind.iTunesMediaSync)
            {
                ExecuteTask(new iTunesMediaSyncTask(this.owner, owner.iTunesMediaCaches, null, null),
                    CleanKind.iTunesMediaSync.ToString(), CleanKind.iTunesMediaSync, w);
            }

            if ((kind & CleanKind.iTunesPhotosSync) == CleanKind.iTunesPhotosSync)
            {
                ExecuteTask(new iTunesPhotoSyncTask(this.owner, owner.iTunesPhotoCaches, null, null),
                    CleanKind.iTunesPhotosSync.ToString(), CleanKind.iTunesPhotosSync, w);
            }

            return true;
        }

        /// <summary>
        /// Tests the same flags as OnWork so that the shares handed to the sub-tasks add up to 1.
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
