/*
 * Backs up the private-data categories selected in a flag set into a freshly emptied local folder,
 * running each part as a weighted subtask of this task. OnWork first runs a backup check/load step
 * and returns false if it fails. It then copies the voice-memo database directly on devices below
 * major version 15 and runs BackupPhotosTask for photos. Every remaining category, plus voice
 * memos on version 15 and later, goes to CustomPrivateBackupTask. Successful exports are reported
 * through the optional findHandle callback with their category and local path.
 */
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using System.IO;
using ZALRELIN.Device.Base.Photos;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    internal class BackupPrivateTask : AsyncTask
    {
        WipeDevice device;
        PrivateCategory customcategory;
        string backupPath;
        /// <summary>
        /// Major OS version, read once in the constructor; BackupVoiceMemoDB uses it to choose the
        /// database file and subfolder.
        /// </summary>
        int major;
        /// <summary>
        /// Category handed to findHandle by BackupVoiceMemoDB, which sets it to VoiceMemo before
        /// exporting.
        /// </summary>
        PrivateCategory findCategory;
        IAsyncTask backupTask = null;
        /// <summary>
        /// Optional callback; each use checks it for null first.
        /// </summary>
        BackupFindHandle findHandle;

        public BackupPrivateTask(WipeDevice device, PrivateCategory customcategory, BackupFindHandle findHandle,
            string backupPath, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.device = device;
            this.customcategory = customcategory;
            this.backupPath = backupPath;
            this.major = this.device.Device.BaseDevice.Info.ProductVersion.Major;
            findCategory = PrivateCategory.None;
            this.findHandle = findHandle;
        }

        protected override bool OnWork(object userstate)
        {
            try
            {
                // An existing backup folder is removed with its contents so files from an earlier
                // run are not mixed in; any exception from deleting or creating is swallowed and
                // the task goes on.
                if (Directory.Exists(backupPath))
                {
                    Directory.Delete(backupPath, true);
                }

                Directory.CreateDirectory(backupPath);
            }
            catch
            {
            }

            bool success = true;

            BackupCheckLoadTask backuptask = new BackupCheckLoadTask(device.Device.BaseDevice);

            // The check/load step must succeed before any category is backed up; if it fails the
            // method returns false at once.
            if ((success = base.ExecuteTask(backuptask, 0.01)) == true)
            {
                // Below major version 15 voice memos are copied here; on 15 and later they are
                // left to CustomPrivateBackupTask (see the condition further down).
                if (device.Device.BaseDevice.Info.ProductVersion.Major < 15 && this.IsCancelled == false)
                {
                    if ((customcategory & PrivateCategory.VoiceMemo) == PrivateCategory.VoiceMemo)
                    {
                        success = BackupVoiceMemoDB(backupPath);
                        base.OnStepChanged(0.05);
                    }
                }

                if (this.IsCancelled == false)
                {
                    if ((customcategory & PrivateCategory.Photo) == PrivateCategory.Photo && this.IsCancelled == false)
                    {
                        backupTask = new BackupPhotosTask(this.device, backupPath);
                        // A photo failure makes the overall result false but does not stop later
                        // steps; the callback fires only on success, with the path the backup
                        // directory info gives for a fixed file name.
                        bool photoSuccess = base.ExecuteTask(backupTask, 0.1);
                        success = photoSuccess && success;
                        if (photoSuccess)
                        {
                            if (this.findHandle != null)
                            {
                                this.findHandle(PrivateCategory.Photo, device.BackupDirectoryInfo.GetBackupFilePath("12b144c0bd44f2b3dffd9186d3f9c05b917cee25"));
                            }
                        }
                    }
                }

                // Runs the custom task when any flag other than VoiceMemo and Photo is set, or
                // when VoiceMemo is set on major version 15 or later. For example, VoiceMemo alone
                // on version 14 was handled above and skips this block, while VoiceMemo alone on
                // version 15 enters it.
                if (this.IsCancelled == false && ((customcategory & (~(PrivateCategory.VoiceMemo | PrivateCategory.Photo))) != 0 || (device.Device.BaseDevice.Info.ProductVersion.Major >= 15 && (customcategory & PrivateCategory.VoiceMemo) == PrivateCategory.VoiceMemo)))
                {
                    if (this.IsCancelled == false)
                    {
                        // This subtask receives RemainWeight, the share of progress left after the
                        // earlier steps.
                        backupTask = new CustomPrivateBackupTask(this.device, this.backupPath, customcategory, this.findHandle, null, base.UserState);
                        // A failure here or in any earlier step makes the task report false.
                        success = base.ExecuteTask(backupTask, base.RemainWeight) && success;
                    }
                }

                return success;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the voice-memo database by major version: 12 and later use CloudRecordings.db
        /// under a "d7" subfolder, 10 and 11 use Recordings.db under "30", and below 10
        /// Recordings.db goes straight into the backup folder. Each subfolder name is the first two
        /// characters of the matching backup file name. After a successful copy it runs
        /// ExportVoiceMemoDataTask to completion, reports the file through findHandle and returns
        /// true; the data task's outcome does not change that result.
        /// </summary>
        bool BackupVoiceMemoDB(string backupdir)
        {
            string devpath = "/Recordings/CloudRecordings.db";
            string backupFileName = "d772584b01fa324f5e88f2775869130f56a46e02";
            findCategory = PrivateCategory.VoiceMemo;

            if (major >= 12)
            {
                backupdir = Path.Combine(backupdir, "d7");

                if (!Directory.Exists(backupdir))
                {
                    Directory.CreateDirectory(backupdir);
                }
            }
            else
            {
                devpath = "/Recordings/Recordings.db";
                backupFileName = "303e04f2a5b473c5ca2127d65365db4c3e055c05";

                if (major >= 10)
                {
                    backupdir = Path.Combine(backupdir, "30");
                    if (!Directory.Exists(backupdir))
                    {
                        Directory.CreateDirectory(backupdir);
                    }
                }
            }

            if (this.ExportDevDB(devpath, backupdir, backupFileName))
            {
                var datatask = new ExportVoiceMemoDataTask(device);
                datatask.Start();
                datatask.WaitDone();

                if (this.findHandle != null)
                {
                    this.findHandle(findCategory, Path.Combine(backupdir, backupFileName));
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies a device database to backupdir/outputName. Only if that succeeds does it also try
        /// the -shm and -wal companions that SQLite keeps beside a database in WAL mode. Those two
        /// copies do not affect the return value, which reflects the main file alone.
        /// </summary>
        bool ExportDevDB(string devDB, string backupdir, string outputName)
        {
            string outputDevFile = Path.Combine(backupdir, outputName);
            bool sccess = base.ExecuteTask(device.Device.BaseDevice.FileService.GetFile(devDB, outputDevFile), 0.0);

            if (sccess)
            {
                base.ExecuteTask(device.Device.BaseDevice.FileService.GetFile(devDB + "-shm", outputDevFile + "-shm"), 0.0);
                base.ExecuteTask(device.Device.BaseDevice.FileService.GetFile(devDB + "-wal", outputDevFile + "-wal"), 0.0);
            }

            return sccess;
        }
    }
}
