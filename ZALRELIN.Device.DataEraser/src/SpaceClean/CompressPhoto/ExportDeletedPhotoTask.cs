/*
 * Copies listed photos to a local folder and, when needDeleted is set, also removes them from the
 * device's photo library and restarts the device. In that mode the constructor pulls the library
 * database (Photos.sqlite with its -shm and -wal companions) into the owner's CompressDir and
 * opens it with PhotoDB5. OnWork then deletes each exported photo's record from that local copy
 * and its file from the device, pushes the edited database back, and restarts. Without needDeleted
 * the photos are only copied and reported. Each photo that succeeds is reported to the owning
 * manager's change handler with its full size.
 */
using System;
using ZALRELIN.Device.IOS;
using System.IO;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;
using ZALRELIN.Device.Base.Photos;
using ZALRELIN.Device.Connection;

namespace ZALRELIN.Device.DataEraser.SpaceClean.CompressPhoto
{
    internal class ExportDeletedPhotoTask : AsyncTask
    {
        const string PhotoDBFileName = "Photos.sqlite";
        const string DevicePhotoDBPath = "/PhotoData/" + PhotoDBFileName;

        CompressPhotoManager owner = null;
        IPhotoList photoList;
        string SaveDir;
        bool needDeleted;
        /// <summary>
        /// Local path of the copied database; Init sets it only when needDeleted is true, and
        /// ImportPhotoDB reads it.
        /// </summary>
        string dbpath;
        /// <summary>
        /// Stays null when needDeleted is false or the database copy fails; every DeletePhoto call
        /// then returns false.
        /// </summary>
        PhotoDB5 helper = null;

        public ExportDeletedPhotoTask(CompressPhotoManager owner, IPhotoList photoList, string SaveDir, bool needDeleted, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.photoList = photoList;
            this.SaveDir = SaveDir;
            this.needDeleted = needDeleted;

            // Runs the database export synchronously during construction, before the task is
            // started.
            this.Init();
        }

        protected override bool OnWork(object userstate)
        {
            // Becomes true once any single photo succeeds, so one success among many failures
            // still counts, and it triggers the database upload and restart.
            bool isSuccessed = false;
            if (photoList != null && photoList.Count > 0)
            {
                // Photos share 98 points of progress, leaving 99 and 100 for the steps after the
                // loop; with 49 photos each one adds 2.
                var increment = 98.0 / photoList.Count;
                var progress = 0.0;

                var filesystem = owner.Owner.Device.BaseDevice.FileService;

                if (!Directory.Exists(SaveDir))
                {
                    try
                    {
                        Directory.CreateDirectory(SaveDir);
                    }
                    catch (Exception ex)
                    {
                        ZALRELIN.Common.Loger.WriteLine("ExportDeletedPhotoTask create save photo dir failed: ", ex);
                        return false;
                    }
                }

                filesystem = owner.Owner.Device.BaseDevice.FileService;
                foreach (var photo in photoList)
                {
                    if (this.IsCancelled)
                        break;

                    progress += increment;
                    string savepath = System.IO.Path.Combine(SaveDir, photo.FileName);

                    // A photo whose copy fails is neither deleted nor reported, but it still
                    // advances progress.
                    if (base.ExecuteTask(filesystem.GetFile(photo.Path, new FileConsumer(savepath)), 0))
                    {
                        if (this.needDeleted)
                        {
                            if (DeletePhoto(photo) == false)
                            {
                                Loger.WriteLine("DeletePhoto failed: " + photo.FileName, LogLevel.Bug);
                            }
                            else
                            {
                                isSuccessed = true;
                                owner.Owner.OnChangeItemHandle(new CleanContentChangedEventArgs(photo.Size, photo, CleanKind.Photos), null);
                            }
                        }
                        else
                        {
                            isSuccessed = true;
                            owner.Owner.OnChangeItemHandle(new CleanContentChangedEventArgs(photo.Size, photo, CleanKind.Photos), null);
                        }
                    }

                    this.OnProgress(progress);
                }
            }
            else
            {
                Loger.WriteLine("ExportDeletedPhotoTask  photo list is null or count is zero", LogLevel.Warning);
                return false;
            }

            // The database handle is disposed before the edited file is uploaded.
            if (helper != null)
            {
                helper.Dispose();
            }

            // The upload and restart happen only when deleting was requested and at least one
            // photo went through.
            if (this.needDeleted &&isSuccessed)
            {
                this.ImportPhotoDB();
            }
            this.OnProgress(99);

            if (this.needDeleted && isSuccessed)
            {
                Loger.WriteLine("Compress reboot", LogLevel.Warning);
                ((DeviceConnection)owner.Owner.Connection).Shutdown(DeviceShutdownKind.Restart, null, null);
            }

            this.OnProgress(100);

            return isSuccessed;
        }

        /// <summary>
        /// Deletes the photo's record from the local database copy first, and only then its file on
        /// the device. Returns false when the item or helper is null or the record deletion fails.
        /// When the file is already gone it returns true without calling DeleteFile.
        /// </summary>
        bool DeletePhoto(IPhoto item)
        {
            if (item != null && helper != null)
            {
                var filesystem = owner.Owner.Device.BaseDevice.FileService;

                if (helper.DeletePhoto(item.Id))
                {
                    return (filesystem.FileExists(item.Path) == false ? true : filesystem.DeleteFile(item.Path));
                }
            }

            return false;
        }

        void Init()
        {
            if (this.needDeleted)
            {
                bool exported = ExportPhotoDB();
                this.dbpath = System.IO.Path.Combine(owner.CompressDir, PhotoDBFileName);
                if (exported && File.Exists(dbpath))
                {
                    helper = new PhotoDB5(dbpath, owner.Device.BaseDevice.Info.ProductVersion);
                }
            }
        }

        /// <summary>
        /// Copies the device's Photos.sqlite into CompressDir and, only if that works, its -shm and
        /// -wal companions; only the main file's result is returned.
        /// </summary>
        bool ExportPhotoDB()
        {
            string savedir = owner.CompressDir;

            if (!Directory.Exists(savedir))
            {
                Directory.CreateDirectory(savedir);
            }

            var filesystem = owner.Owner.Device.BaseDevice.FileService;

            bool success = base.ExecuteTask(filesystem.GetFile(DevicePhotoDBPath, System.IO.Path.Combine(savedir, PhotoDBFileName)), 0);

            if (success)
            {
                base.ExecuteTask(filesystem.GetFile(DevicePhotoDBPath + "-shm", System.IO.Path.Combine(savedir, PhotoDBFileName + "-shm")), 0);
                base.ExecuteTask(filesystem.GetFile(DevicePhotoDBPath + "-wal", System.IO.Path.Combine(savedir, PhotoDBFileName + "-wal")), 0);
            }

            return success;
        }

        /// <summary>
        /// Uploads the edited Photos.sqlite and, only if that succeeds, its -shm and -wal
        /// companions. A companion that is missing locally or has zero length is first created as
        /// an empty file, so each upload has a source file. Returns true whatever the uploads do.
        /// </summary>
        bool ImportPhotoDB()
        {
            Loger.WriteLine("Compress import photo db ", LogLevel.Warning);
            var filesystem = owner.Owner.Device.BaseDevice.FileService;
            if (base.ExecuteTask(filesystem.PutFile(DevicePhotoDBPath, new FileProvider(dbpath)), 0))
            {
                MutableFileInfo fileinfo = new MutableFileInfo(dbpath + "-shm");

                if (!(fileinfo.Exists && fileinfo.Length > 0))
                {
                   using (IFileConsumerHelper.Create(fileinfo))
                   {
                   }
                   fileinfo.Refresh();
                }
                base.ExecuteTask(filesystem.PutFile(DevicePhotoDBPath + "-shm", fileinfo), 0);

                fileinfo = new MutableFileInfo(dbpath + "-wal");

                if (!(fileinfo.Exists && fileinfo.Length > 0))
                {
                    using (IFileConsumerHelper.Create(fileinfo))
                    {
                    }
                    fileinfo.Refresh();
                }

                base.ExecuteTask(filesystem.PutFile(DevicePhotoDBPath + "-wal", fileinfo), 0);
            }

            return true;
        }
    }
}
