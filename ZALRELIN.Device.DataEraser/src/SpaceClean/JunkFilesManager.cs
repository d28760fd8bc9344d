/*
 * Combines four junk categories, logs, caches, temporary files and useless system files, each
 * handled by a sub-manager created once in the constructor. TotalSize is the sum of the four
 * sub-managers' totals, and the properties hand out those sub-managers. Loading and cleaning run
 * as tasks given this manager, which reach the categories through these properties.
 */
using System;
using Microsoft.Win32.SafeHandles;

using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.SpaceClean.JunkCache;

namespace ZALRELIN.Device.DataEraser.SpaceClean
{
    internal class JunkFilesManager : IJunkFilesManager, ISpaceCleanSync
    {
        private SpaceCleanManager owner;
        private LogsManager logsManager;
        private CacheManager cacheManager;
        private TempFileManager tmpFilesManager;
        private UselessSystemFilesManager uselessFilesManager;

        public JunkFilesManager(SpaceCleanManager owner)
        {
            this.owner = owner;
            this.init();
        }

        private void init()
        {
            logsManager = new LogsManager(this.owner);
            cacheManager = new CacheManager(this.owner);
            tmpFilesManager = new TempFileManager(this.owner);
            uselessFilesManager = new UselessSystemFilesManager(this.owner);
        }

        /// <summary>
        /// Empties every category list; the useless-files total is also set to zero through that
        /// manager's TotalSize setter.
        /// </summary>
        private void Clear()
        {
            cacheManager.iTunesMediaCaches.Clear();
            cacheManager.iTunesPhotoCaches.Clear();
            cacheManager.PhotoVideoCaches.Clear();
            logsManager.LogList.Clear();
            tmpFilesManager.TempFiles.Clear();
            uselessFilesManager.UselessFiles.Clear();
            uselessFilesManager.TotalSize = 0;
        }

        /// <summary>
        /// Starts the task with ExpectTaskState.Synchronizing; ScanSpaceTask calls GetLoadTask
        /// instead, to run the same task as one step of a full scan.
        /// </summary>
        public IAsyncTask Load(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            return this.GetLoadTask(kind, completed, userstate).Start(ExpectTaskState.Synchronizing);
        }

        internal AsyncTask GetLoadTask(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            return new LoadJunkFilesTask(this, kind, completed, userstate);
        }

        public IAsyncTask Clean(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            DeletedJunkFilesTask task = new DeletedJunkFilesTask(this, kind, completed, userstate);
            task.Start();
            return task;
        }

        /// <summary>
        /// Example: 5, 40, 10 and 0 bytes give 55.
        /// </summary>
        public Int64 TotalSize
        {
            get
            {
                return logsManager.TotalSize +
                       cacheManager.TotalSize +
                       tmpFilesManager.TotalSize +
                       uselessFilesManager.TotalSize;
            }
        }

        public ILogManager LogManager
        {
            get { return logsManager; }
        }

        /// <summary>
        /// The explicit interface property and the public one return the same CacheManager; the
        /// public one exposes the concrete type.
        /// </summary>
        ICacheManager IJunkFilesManager.CacheManager
        {
            get { return cacheManager; }
        }
        public CacheManager CacheManager
        {
            get { return cacheManager; }
        }

        public ITemporaryFilesManager TempFileManager
        {
            get { return tmpFilesManager; }
        }

        public IUselessSystemFilesManager UselessFilesManager
        {
            get { return uselessFilesManager; }
        }

        public SpaceCleanManager Owner
        {
            get { return this.owner; }
        }
    }
}
