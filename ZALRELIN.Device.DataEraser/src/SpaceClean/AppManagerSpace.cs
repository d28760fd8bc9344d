/*
 * Adapts the iOS app manager for space cleaning, linking it to its SpaceCleanManager and keeping a
 * running total size. Load clears the total and the app list, then starts a LoadAppTask on this
 * instance and returns it. Clean does nothing and returns null, and neither method uses kind.
 */
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device.DataEraser.SpaceClean
{
    class AppManagerSpace : AppManager, IAppManagerSpace
    {
        private SpaceCleanManager owner;

        public AppManagerSpace(SpaceCleanManager owner)
            : base(owner.Device)
        {
            this.owner = owner;
        }
        /// <summary>
        /// Reset to zero by each Load call and writable through TotalSize.
        /// </summary>
        long totalsize = 0;

        public IAsyncTask Load(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            totalsize = 0;
            this.Applications.Clear();
            LoadAppTask task = new LoadAppTask(this, completed, userstate);
            task.Start();
            return task;
        }

        public IAsyncTask Clean(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            return null;
        }

        public SpaceCleanManager Owner
        {
            get { return owner; }
        }

        public long TotalSize
        {
            get { return totalsize; }
            set { totalsize = value; }
        }
    }
}
