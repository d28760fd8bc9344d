using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// A manager of an archive folder: loads, saves and clears its lists. Getting ready for a save
    /// clears the content first when the purpose is to erase, then loads it.
    /// </summary>
    internal abstract class ArchiveManager : ReadWriteSync, IMobilePrepareSaveSync
    {
        protected ArchiveManager(ArchiveDevice device)
        {
            this.Device = device;
        }

        public ArchiveDevice Device { get; private set; }

        public override MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.All; }
        }

        public override MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.List | MobileSyncMethods.Item; }
        }

        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed = null, object userState = null)
        {
            AsyncTask task = new AsyncTask(delegate (AsyncTask t, object state)
            {
                if ((purpose & PurposeOfPrepareSave.Erase) != 0 && !t.ExecuteTask(this.ClearAll(null, null)))
                {
                    return false;
                }
                return t.ExecuteTask(this.GetLoadTask(null, null));
            }, null, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>Loads each list in turn.</summary>
        protected static bool LoadAll(AsyncTask task, params IMobileReadSync[] lists)
        {
            foreach (IMobileReadSync list in lists)
            {
                if (!task.ExecuteTask(list.Load(null, null)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Saves each list in turn.</summary>
        protected static bool SaveAll(AsyncTask task, params IMobileListSync[] lists)
        {
            foreach (IMobileListSync list in lists)
            {
                if (!task.ExecuteTask(list.Save(null, null, null)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
