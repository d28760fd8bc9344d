/*
 * Manages photo compression and export for the space-clean feature, using a scratch folder named
 * SECompress under the owner's CleanDir. The constructor wipes and recreates that folder, and the
 * finalizer deletes it again, logging rather than throwing on failure. Load, Compress and Export
 * each start a background task that is handed this manager, through which the task can reach
 * Photos, TotalSize and CompressDir. Load first resets the total and empties any existing photo
 * list.
 */
using System;
using System.IO;
using Microsoft.Win32.SafeHandles;

using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.SpaceClean.CompressPhoto;

namespace ZALRELIN.Device.DataEraser.SpaceClean
{
    internal class CompressPhotoManager : PhotoManager, ICompressPhotoManager, ISpaceCleanSync
    {
        private Int64 totalsize;
        private SpaceCleanManager owner;
        private string compressDir;
        private PhotoList photos;

        public CompressPhotoManager(SpaceCleanManager owner)
            : base(owner.Device)
        {
            this.owner = owner;
            totalsize = 0;
            this.Init();
        }

        /// <summary>
        /// Runs on the finalizer thread, so exceptions are caught and logged; one escaping from a
        /// finalizer would end the process.
        /// </summary>
        ~CompressPhotoManager()
        {
            try
            {
                if (!string.IsNullOrEmpty(compressDir) && Directory.Exists(compressDir))
                {
                    Directory.Delete(compressDir, true);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("Delete compress image path:", ex);
            }
        }

        /// <summary>
        /// Deletion sits in try and creation in finally, so the folder is still created when
        /// deletion fails, though the deletion exception then propagates out of the constructor.
        /// Creation is skipped when PathUtils reports the path as an invalid file name.
        /// </summary>
        private void Init()
        {
            this.compressDir = Path.Combine(owner.CleanDir, @"SECompress");

            try
            {
                if (Directory.Exists(compressDir))
                {
                    Directory.Delete(compressDir, true);
                }
            }
            finally
            {
                if (!PathUtils.IsInvalidFileName(this.compressDir))
                {
                    Directory.CreateDirectory(this.compressDir);
                }
            }
        }

        #region Public members

        /// <summary>
        /// kind is not passed on to the loading task.
        /// </summary>
        public IAsyncTask Load(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            totalsize = 0;
            if (this.photos != null)
            {
                photos.Clear();
            }
            LoadCompressPhotoTask task = new LoadCompressPhotoTask(this, completed, null);
            task.Start();
            return task;
        }

        public IAsyncTask Compress(IPhotoList photos, string saveOldPath, SyncCompletedHandler completed, object userstate)
        {
            CompressPhotoTask task = new CompressPhotoTask(this, photos, saveOldPath, completed, userstate);
            task.Start();
            return task;
        }

        public IAsyncTask Export(IPhotoList photos, string savedir, bool needDeleted,
                                        SyncCompletedHandler completed, object userstate)
        {
            ExportDeletedPhotoTask task = new ExportDeletedPhotoTask(this, photos, savedir, needDeleted, completed, userstate);
            task.Start();
            return task;
        }

        public IAsyncTask Clean(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            return null;
        }

        #endregion

        #region Public properties

        IPhotoList ICompressPhotoManager.Photos
        {
            get { return this.photos; }
        }

        /// <summary>
        /// Settable, so another object holding this manager can supply the photo list; the explicit
        /// interface property returns the same field.
        /// </summary>
        public PhotoList Photos
        {
            get { return photos; }
            set { photos = value; }
        }

        public Int64 TotalSize
        {
            get { return this.totalsize; }
            set { this.totalsize = value; }
        }

        public SpaceCleanManager Owner
        {
            get { return this.owner; }
        }

        public string CompressDir
        {
            get { return this.compressDir; }
        }

        #endregion
    }
}
