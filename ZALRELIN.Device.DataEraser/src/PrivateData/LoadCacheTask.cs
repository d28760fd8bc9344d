using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    /// <summary>Lists Safari's cache files the backup holds (its Library/Caches), each under its backup file id.</summary>
    internal class LoadCacheTask : AsyncTask
    {
        private readonly CacheManager owner;

        public LoadCacheTask(CacheManager owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
        }

        protected override bool OnWork(object userstate)
        {
            this.owner.BrowserCacheList.Clear();
            foreach (MBFileRecord record in this.owner.Owner.BackupDirectoryInfo.ManifestDB.Files.Values)
            {
                if (this.IsCancelled)
                {
                    return false;
                }
                if (record.FileType == MbdbFileType.File && BackupService.IsContent(CustomContentTypes.Cache, record.Domain, record.Path))
                {
                    CacheInfo cache = this.owner.BrowserCacheList.Add(System.IO.Path.GetFileName(record.Path), record.Path, record.FileLength);
                    cache.BackupName = record.Key;
                }
            }
            return true;
        }
    }
}
