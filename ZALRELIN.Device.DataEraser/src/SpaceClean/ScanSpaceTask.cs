/*
 * Runs a full space scan by starting, one after another, the load for each category selected in
 * Kind: junk files, apps, large files and photos. Each selected category's collection is cleared
 * before its load, and each load runs through ExecuteTask with an equal share of the progress
 * weight.
 */
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.SpaceClean
{
    internal class ScanSpaceTask : AsyncTask
    {
        private SpaceCleanManager owner;
        private CleanKind Kind;

        public ScanSpaceTask(SpaceCleanManager owner, CleanKind Kind, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.Kind = Kind;
        }

        protected override bool OnWork(object userstate)
        {
            this.Scan(1);
            return true;
        }

        private void Scan(double stepWeight)
        {
            // Example: Kind with App and LargeFiles gives 2 steps, so each load gets 0.5.
            double w = stepWeight / GetStep();
            // Taken when Kind shares any bit with JunkFiles, unlike the branches below, which need
            // every bit of their flag.
            if ((Kind & CleanKind.JunkFiles) != 0)
            {
                ExecuteTask(owner.JunkFilesManager.GetLoadTask(Kind, null, null),
                    CleanKind.JunkFiles.ToString(), CleanKind.JunkFiles, w);
            }

            if ((Kind & CleanKind.App) == CleanKind.App)
            {
                owner.AppManager.Applications.Clear();
                ExecuteTask(((ISpaceCleanSync)owner.AppManager).Load(Kind, null, null),
                    CleanKind.App.ToString(), CleanKind.App, w);
            }

            if ((Kind & CleanKind.LargeFiles) == CleanKind.LargeFiles)
            {
                owner.LargeFileManager.FileList.Clear();
                ExecuteTask(owner.LargeFileManager.Load(Kind, null, null),
                    CleanKind.LargeFiles.ToString(), CleanKind.LargeFiles, w);
            }

            if ((Kind & CleanKind.Photos) == CleanKind.Photos)
            {
                owner.PhotoManager.Folders.Clear();
                ExecuteTask(((ISpaceCleanSync)owner.PhotoManager).Load(Kind, null, null),
                    CleanKind.Photos.ToString(), CleanKind.Photos, w);
            }
        }

        /// <summary>
        /// The junk step is counted once if any of the junk-related flags is fully set, so
        /// selecting several junk sub-kinds still gives only one step.
        /// </summary>
        private int GetStep()
        {
            int step = 0;
            if ((Kind & CleanKind.JunkFiles) == CleanKind.JunkFiles
                || (Kind & CleanKind.CacheFiles) == CleanKind.CacheFiles
                || (Kind & CleanKind.PhotoVideoCache) == CleanKind.PhotoVideoCache
                || (Kind & CleanKind.iTunesMediaSync) == CleanKind.iTunesMediaSync
                || (Kind & CleanKind.iTunesPhotosSync) == CleanKind.iTunesPhotosSync
                || (Kind & CleanKind.TempFiles) == CleanKind.TempFiles
                || (Kind & CleanKind.SystemLog) == CleanKind.SystemLog
                || (Kind & CleanKind.UseLessSystemFiles) == CleanKind.UseLessSystemFiles
                )
            {
                step++;
            }

            if ((Kind & CleanKind.App) == CleanKind.App)
            {
                step++;
            }

            if ((Kind & CleanKind.LargeFiles) == CleanKind.LargeFiles)
            {
                step++;
            }

            if ((Kind & CleanKind.Photos) == CleanKind.Photos)
            {
                step++;
            }

            return step;
        }
    }
}
