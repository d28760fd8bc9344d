/*
 * Background task that deletes selected photos from the photo database in a backup, then scrubs
 * that database and updates its manifest entry. The constructor registers the selection in the
 * owner's DeletedList under PrivateCategory.Photo. DeletedPhoto removes each photo's row through
 * PhotoDB5. After each successful row delete, it calls DeletePhotoFile, which updates the manifest
 * entry for the image file found by its camera roll path.
 */
using System;
using System.IO;
using System.Collections;

using ZALRELIN.Common;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.DataEraser.Common;
using ZALRELIN.Device.Base.Photos;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    /// <summary>
    /// 备份中照片数据的删除
    /// </summary>
    internal class PhotoDataSync : AsyncTask
    {
        private WipeDevice owner;
        private ICollection checkDeletedList;

        public PhotoDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
            this.owner.DeletedList.Add(PrivateCategory.Photo, this.checkDeletedList);
        }

        protected override bool OnWork(object userstate)
        {
            bool result = this.DeletedPhoto();

            if (result)
            {
                result = EraserSqliteDBHelper.EraserDBDeletedData(owner.BackupDirectoryInfo.PhotoDBFullPath);

                if (result)
                {
                    MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName,
                        owner.Version,
                        Path.GetFileName(owner.BackupDirectoryInfo.PhotoDBFullPath),
                        owner.BackupDirectoryInfo.PhotoDBFullPath);
                }
            }

            return result;
        }

        private double GetPerProgress()
        {
            double result = 1.0;
            if (this.checkDeletedList != null && this.checkDeletedList.Count > 0)
            {
                result = 1.0 / checkDeletedList.Count;
            }
            return result;
        }

        /// <summary>
        /// Returns false for a null selection, and also for an empty one, because result starts
        /// false and the loop never runs. Otherwise it returns the result of the last delete and
        /// stops at the first failure. A failed file update in DeletePhotoFile is logged there and
        /// does not stop the loop.
        /// </summary>
        private bool DeletedPhoto()
        {
            bool result = false;

            if (this.checkDeletedList != null)
            {
                double perProess = this.GetPerProgress();

                using (PhotoDB5 photodb = new PhotoDB5(owner.BackupDirectoryInfo.PhotoDBFullPath, owner.Version))
                {
                    foreach (IPhoto item in this.checkDeletedList)
                    {
                        // Progress advances before the cancellation check, so the step for the
                        // item being cancelled is still counted.
                        this.OnStepChanged(perProess);

                        if (this.IsCancelled)
                        {
                            return false;
                        }

                        result = photodb.DeletePhoto(item.Id);

                        if (!result)
                        {
                            Loger.WriteLine("DeletePhoto failed: " + item.FileName, LogLevel.Warning);
                            break;
                        }
                        else
                        {
                            DeletePhotoFile(item);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The image's backup file id comes from CameraRollDomain and item.Path. When that file
        /// exists, SetNewFileMbdb updates its manifest entry. Returns false when the file is
        /// missing, or when an exception is caught and logged.
        /// </summary>
        private bool DeletePhotoFile(IPhoto item)
        {
            try
            {
                string fileid = BackupService.GetBackupFileId("CameraRollDomain", item.Path);
                string phtopath = owner.BackupDirectoryInfo.GetBackupFilePath(fileid);

                if (System.IO.File.Exists(phtopath))
                {
                    return MbdbFileHelper.SetNewFileMbdb(owner.BackupDirectoryInfo.FullName, owner.Version, fileid, phtopath);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeletePhotoFile failed: " + item.Path, ex);
            }
            return false;
        }
    }
}
