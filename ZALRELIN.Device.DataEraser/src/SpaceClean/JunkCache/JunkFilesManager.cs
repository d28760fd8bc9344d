/*
 * Runs load or clean work for the junk categories chosen by the CleanKind bit flags. The four
 * cache-related flags share one CacheManager sub-task, while temp files, system log and useless
 * system files each have their own sub-task. The sub-tasks run in the order cache, temp, log,
 * useless. Each one runs through ExecuteTask with a weight of 1 / GetStep of the overall progress.
 */
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    /// <summary>
    /// 加载或清理垃圾文件的异步任务。
    /// </summary>
    class LoadJunkFilesTask : AsyncTask
    {
        JunkFilesManager owner;
        CleanKind kind;
        public LoadJunkFilesTask(JunkFilesManager owner, CleanKind kind, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.kind = kind;
        }

        protected override bool OnWork(object userstate)
        {
            // With CacheFiles and SystemLog set, GetStep returns 2, so each sub-task gets 0.5.
            // With no matching flag, 1.0 / 0 gives double infinity without an exception, and no
            // sub-task runs.
            double step = 1.0 / GetStep();

            // The cache and sync kinds are all loaded through one CacheFiles load task. Any of
            // these flags triggers it, matching GetStep.
            if ((kind & CleanKind.CacheFiles) == CleanKind.CacheFiles
                || (kind & CleanKind.iTunesMediaSync) == CleanKind.iTunesMediaSync
                || (kind & CleanKind.iTunesPhotosSync) == CleanKind.iTunesPhotosSync
                || (kind & CleanKind.PhotoVideoCache) == CleanKind.PhotoVideoCache)
            {
                ExecuteTask(owner.CacheManager.GetLoadTask(CleanKind.CacheFiles), CleanKind.CacheFiles.ToString(), CleanKind.CacheFiles, step);
            }

            if((kind & CleanKind.TempFiles) == CleanKind.TempFiles)
            {
                ExecuteTask(owner.TempFileManager.Load(CleanKind.TempFiles), CleanKind.TempFiles.ToString(), CleanKind.TempFiles, step);
            }

            if ((kind & CleanKind.SystemLog) == CleanKind.SystemLog)
            {
                ExecuteTask(owner.LogManager.Load(CleanKind.SystemLog), CleanKind.SystemLog.ToString(), CleanKind.SystemLog, step);
            }            

            // Useless-file loading also requires IsSupportUselessRead. GetStep counts this flag
            // without that check, so on an unsupported device this share of progress has no
            // sub-task behind it.
            if ((kind & CleanKind.UseLessSystemFiles) == CleanKind.UseLessSystemFiles && owner.Owner.Device.IsSupportUselessRead)
            {
                ExecuteTask(owner.UselessFilesManager.Load(CleanKind.UseLessSystemFiles), CleanKind.UseLessSystemFiles.ToString(), CleanKind.UseLessSystemFiles, step);
            }

            return true;
        }

        /// <summary>
        /// Counts the sub-tasks OnWork may start, from 0 to 4. The four cache-related flags
        /// together count as one.
        /// </summary>
        int GetStep()
        {
            int ret = 0;
            if ((kind & CleanKind.CacheFiles) == CleanKind.CacheFiles
                || (kind & CleanKind.iTunesMediaSync) == CleanKind.iTunesMediaSync
                || (kind & CleanKind.iTunesPhotosSync) == CleanKind.iTunesPhotosSync
                || (kind & CleanKind.PhotoVideoCache) == CleanKind.PhotoVideoCache)
            {
                ret++;
            }


            if ((kind & CleanKind.TempFiles) == CleanKind.TempFiles)
            {
                ret++;
            }

            if ((kind & CleanKind.SystemLog) == CleanKind.SystemLog)
            {
                ret++;
            }            

            if ((kind & CleanKind.UseLessSystemFiles) == CleanKind.UseLessSystemFiles)
            {
                ret++;
            }

            return ret;
        }
    }

    /// <summary>
    /// Clean counterpart of LoadJunkFilesTask, with the same flag tests, order and progress
    /// weighting. Here the useless-file clean has no device-support check.
    /// </summary>
    class DeletedJunkFilesTask : AsyncTask
    {
        JunkFilesManager owner;
        CleanKind kind;
        public DeletedJunkFilesTask(JunkFilesManager owner, CleanKind kind, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.kind = kind;
        }

        protected override bool OnWork(object userstate)
        {
            double step = 1.0 / GetStep();
            if ((kind & CleanKind.CacheFiles) == CleanKind.CacheFiles
                || (kind & CleanKind.iTunesMediaSync) == CleanKind.iTunesMediaSync
                || (kind & CleanKind.iTunesPhotosSync) == CleanKind.iTunesPhotosSync
                || (kind & CleanKind.PhotoVideoCache) == CleanKind.PhotoVideoCache)
            {
                // Passes the full kind, not just CacheFiles, so CacheManager.Clean can see which
                // of the four cache-related flags are set.
                ExecuteTask(owner.CacheManager.Clean(kind), CleanKind.CacheFiles.ToString(), CleanKind.CacheFiles, step);
            }

            if ((kind & CleanKind.TempFiles) == CleanKind.TempFiles)
            {
                ExecuteTask(owner.TempFileManager.Clean(CleanKind.TempFiles), CleanKind.TempFiles.ToString(), CleanKind.TempFiles, step);
            }

            if ((kind & CleanKind.SystemLog) == CleanKind.SystemLog)
            {
                ExecuteTask(owner.LogManager.Clean(CleanKind.SystemLog), CleanKind.SystemLog.ToString(), CleanKind.SystemLog, step);
            }            

            if ((kind & CleanKind.UseLessSystemFiles) == CleanKind.UseLessSystemFiles)
            {
                ExecuteTask(owner.UselessFilesManager.Clean(CleanKind.UseLessSystemFiles), CleanKind.UseLessSystemFiles.ToString(), CleanKind.UseLessSystemFiles, step);
            }

            return true;
        }

        int GetStep()
        {
            int ret = 0;
            if ((kind & CleanKind.CacheFiles) == CleanKind.CacheFiles
                || (kind & CleanKind.iTunesMediaSync) == CleanKind.iTunesMediaSync
                || (kind & CleanKind.iTunesPhotosSync) == CleanKind.iTunesPhotosSync
                || (kind & CleanKind.PhotoVideoCache) == CleanKind.PhotoVideoCache)
            {
                ret++;
            }

            if ((kind & CleanKind.TempFiles) == CleanKind.TempFiles)
            {
                ret++;
            }

            if ((kind & CleanKind.SystemLog) == CleanKind.SystemLog)
            {
                ret++;
            }            

            if ((kind & CleanKind.UseLessSystemFiles) == CleanKind.UseLessSystemFiles)
            {
                ret++;
            }
            return ret;
        }
    }
}
