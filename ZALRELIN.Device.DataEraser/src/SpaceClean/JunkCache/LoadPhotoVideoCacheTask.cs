/*
 * Walks the fixed Cachepath folder on the device and every folder below it, adding each entry to
 * the clean list as PhotoVideoCache. It raises one change event per entry and reports no progress
 * of its own.
 */
using System.IO;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    class LoadPhotoVideoCacheTask : AsyncTask
    {
        const string Cachepath = @"/DCIM/.THMB";
        private CacheManager owner;
        private ICleanFileList fileList;

        public LoadPhotoVideoCacheTask(CacheManager owner, ICleanFileList fileList, SyncCompletedHandler completed, object usestate)
            : base(completed, usestate)
        {
            this.owner = owner;
            this.fileList = fileList;
        }

        protected override bool OnWork(object userstate)
        {
            ScanCleanFiles(Cachepath);
            return true;
        }

        /// <summary>
        /// Lists scandir's direct entries with the Directory type included, so subfolders are added
        /// as entries too, then recurses into each folder from GetDirectories. Cancellation is
        /// checked before each entry and before each recursion.
        /// </summary>
        void ScanCleanFiles(string scandir)
        {
            var fileService = owner.Owner.Device.BaseDevice.FileService;
            var files = fileService.GetFilesInfo(null,scandir, FileSystemType.Directory | FileSystemType.File | FileSystemType.Link, false);
            if (files != null)
            {
                foreach (var fso in files)
                {
                    if (IsCancelled) return;
                    ICleanFile cf = fileList.Add(fso.FullName, fso.GetLength(), ZALRELIN.Device.CleanKind.PhotoVideoCache);
                    owner.Owner.OnChangeItemHandle(new ZALRELIN.Device.CleanContentChangedEventArgs(cf, ZALRELIN.Device.CleanKind.PhotoVideoCache), null);
                }
            }
            var dires = fileService.GetDirectories(scandir);
            if (dires != null && dires.Count > 0)
            {
                foreach (string dire in dires)
                {
                    if (IsCancelled) return;//取消
                    ScanCleanFiles(dire);
                }
            }
        }
    }
}
