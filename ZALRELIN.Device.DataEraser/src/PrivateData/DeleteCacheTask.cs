using System.Collections;
using System.IO;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    /// <summary>Empties the chosen cache files in the backup, and their entries in its manifest, so the restore clears them.</summary>
    internal class DeleteCacheTask : AsyncTask
    {
        private readonly CacheManager owner;
        private readonly ICollection deleteList;

        public DeleteCacheTask(CacheManager owner, ICollection deleteList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.deleteList = deleteList;
        }

        protected override bool OnWork(object userstate)
        {
            WipeDevice device = this.owner.Owner;
            foreach (CacheInfo cache in new ArrayList(this.deleteList))
            {
                if (this.IsCancelled)
                {
                    return false;
                }
                string file = device.BackupDirectoryInfo.GetBackupFilePath(cache.BackupName);
                if (File.Exists(file) && !MbdbFileHelper.SetNewFileMbdb(device.BackupDirectoryInfo.FullName, device.Version, cache.BackupName, file))
                {
                    return false;
                }
                this.owner.BrowserCacheList.Remove(cache);
            }
            return true;
        }
    }
}
