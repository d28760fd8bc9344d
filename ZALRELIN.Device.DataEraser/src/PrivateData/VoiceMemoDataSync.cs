/*
 * Copies voice recordings from a device into the backup folder, and deletes chosen recordings from
 * the recordings database, the device and the backup. ExportVoiceMemoDataTask reads every
 * recording row from the version-specific database and pulls each file that exists on the device
 * into its backup location. VoiceMemoDataSync registers its list with the owner's DeletedList and
 * deletes each unrecovered recording row. Below 15 it removes the audio and waveform files on the
 * device, and from 15 on it marks the backup file through the manifest helper. It then pushes the
 * edited database to the device below 15, or updates the database's manifest entry from 15 on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using ZALRELIN.Common;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.VoiceMemo;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    internal class ExportVoiceMemoDataTask : AsyncTask
    {
        private WipeDevice owner;
        private WipeDevice device;

        public ExportVoiceMemoDataTask(WipeDevice owner, SyncCompletedHandler completed = null, Object userstate = null)
            : base(completed, userstate)
        {
            this.owner = owner;
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        protected override bool OnWork(Object workUserState)
        {
            string dbPath = owner.BackupDirectoryInfo.RecordingDBFullPath;
            // 15 and up use the iOS15 path, 12 to 14 use the iOS12 path, and anything lower keeps
            // RecordingDBFullPath. For example, 13 selects the iOS12 path.
            if (owner.Device.BaseDevice.Info.ProductVersion.Major >= 15)
            {
                dbPath = owner.BackupDirectoryInfo.RecordingDBFullPath_iOS15;
            }
            else if (owner.Device.BaseDevice.Info.ProductVersion.Major >= 12)
            {
                dbPath = owner.BackupDirectoryInfo.RecordingDBFullPath_iOS12;
            }
            string rootDir = owner.BackupDirectoryInfo.FilePath;
  
            using (IOSRecordingDB db = new IOSRecordingDB(dbPath, owner.Device.BaseDevice.Info.ProductVersion))
            {
                foreach (BaseIOSRecordingRecord rcd in db.GetAllRecordings())
                {
                     // For example, "/var/mobile/Media/Recordings/a.m4a" becomes
                     // "Media/Recordings/a.m4a", which is used for the MediaDomain backup path,
                     // and then "Recordings/a.m4a", which is the path on the device. Replace
                     // removes every occurrence, not only a leading one.
                     string backdevPath = rcd.Path.Replace("/var/mobile/",""); 
                     string backdevPath1 = backdevPath.Replace("Media/", "");
                   

                    // Recordings whose file is missing on the device are skipped, and the cancel
                    // check runs only for files that exist.
                    if (owner.Device.BaseDevice.FileService.FileExists(backdevPath1))
                    {
                        if (IsCancelled)
                            return false;

                        string destPath = Path.Combine(rootDir, owner.Device.BaseDevice.GetBackupFilePath("MediaDomain", backdevPath));

                    
                        // The result of ExecuteTask is not checked, so a failed copy does not stop
                        // the loop.
                        ExecuteTask(owner.Device.FileManager.GetFile(backdevPath1, destPath, null, null));
                    }
                }
    
            }
            // Any run that is not cancelled returns true.
            return true;
        }

    }

    internal class VoiceMemoDataSync : AsyncTask
    {
        private WipeDevice owner;
        private ICollection checkDeletedList;
        /// <summary>
        /// Local copy of the database. It is chosen here by version and can be replaced in
        /// DeletedVoiceMemo.
        /// </summary>
        private string dbVoiceMemoPath;
        /// <summary>
        /// Path of the database on the device, and the base name for its "-wal" and "-shm"
        /// companions.
        /// </summary>
        private string dbDevPath;
        /// <summary>
        /// Set only by a failed row delete, so that OnWork can tell it apart from
        /// DeletedVoiceMemo's other false results.
        /// </summary>
        private bool deleteFailed;

        public VoiceMemoDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, Object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
            // The list is registered with the owner when the task is built, before it runs and
            // whatever its outcome.
            this.owner.DeletedList.Add(PrivateCategory.VoiceMemo, checkDeletedList);

            if (this.owner.DeviceInfo.OSVersionCode.Major >= 15)
            {
                dbVoiceMemoPath = this.owner.BackupDirectoryInfo.RecordingDBFullPath_iOS15;
            }
            else
            {
                dbVoiceMemoPath = this.owner.BackupDirectoryInfo.RecordingDBFullPath_iOS12;
            }
            
            dbDevPath = "/Recordings/CloudRecordings.db";
        }

        /// <summary>
        /// After a successful delete, the wipe runs and its result is ignored. A failed delete or a
        /// cancel returns false. Any other false result, such as a null or empty list, skips the
        /// wipe. In both cases that do not return false, the plain block below then runs
        /// DoVoiceMemoDB.
        /// </summary>
        protected override bool OnWork(Object userstate)
        {
            //delete from device
            if (DeletedVoiceMemo())
            {
                EraserSqliteDBHelper.EraserDBDeletedData(dbVoiceMemoPath);
            }
            else if (deleteFailed || IsCancelled)
            {
                return false;
            }
            {
                //copy from pc to device
                return DoVoiceMemoDB();
            }
        }

        private bool DoVoiceMemoDB()
        {
            bool ret = true;


            // Below 15, the database and then its "-wal" and "-shm" companions are pushed in that
            // order. Any failed push gives false.
            if (owner.DeviceInfo.OSVersionCode.Major < 15)
            {
                if (ret && ExecuteTask(owner.Device.BaseDevice.FileService.PutFile(dbDevPath, dbVoiceMemoPath, null, null)))
                {
                    string fileSHM = dbVoiceMemoPath + "-wal";
                    // A missing companion file is created empty and closed at once, so each push
                    // has a local source.
                    if (!File.Exists(fileSHM))
                        using (FileStream fs = File.Create(fileSHM)) ;
                    if (ExecuteTask(owner.Device.BaseDevice.FileService.PutFile(dbDevPath + "-wal", fileSHM, null, null)))
                    {
                        string fileWAL = dbVoiceMemoPath + "-shm";
                        if (!File.Exists(fileWAL))
                            using (FileStream fs = File.Create(fileWAL)) ;
                        if (ExecuteTask(owner.Device.BaseDevice.FileService.PutFile(dbDevPath + "-shm", fileWAL, null, null)))
                        {
                            return true;
                        }
                    }
                }
                ret = false;
            }
            else
            {
                // From 15 on nothing is pushed, and only the manifest entry of the iOS15 database
                // is updated.
                ret = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName, owner.Version, Path.GetFileName(owner.BackupDirectoryInfo.RecordingDBFullPath_iOS15), owner.BackupDirectoryInfo.RecordingDBFullPath_iOS15);
            }

            return ret;
        }

        private double GetPerProgress()
        {
            double stepValue = 1;
            if (checkDeletedList != null && checkDeletedList.Count > 0)
                stepValue = 1d / checkDeletedList.Count;

            return stepValue;
        }


        /// <summary>
        /// Returns true only after every listed item is handled. A null or empty list falls through
        /// to false.
        /// </summary>
        private bool DeletedVoiceMemo()
        {
            if (checkDeletedList != null)
            {
                double perProgress = GetPerProgress();

                // Below 12, both the local and the device paths switch to the older database. This
                // check reads ProductVersion, while the constructor read OSVersionCode.
                if (owner.Device.BaseDevice.Info.ProductVersion.Major < 12)
                {
                    dbVoiceMemoPath = owner.BackupDirectoryInfo.RecordingDBFullPath;
                    dbDevPath = "/Recordings/Recordings.db";
                }
                using (IOSRecordingDB db = new IOSRecordingDB(dbVoiceMemoPath, owner.Device.BaseDevice.Info.ProductVersion))
                {
                    if (checkDeletedList.Count > 0)
                    {
                        foreach (IRecordingMedia recording in checkDeletedList)
                        {
                            OnStepChanged(perProgress);
                            if (IsCancelled)
                                return false;

                            if (recording.RecoveryState != RecoveryDataItemState.Recovered)
                            {
                                // The id is turned into a string and parsed, so an Id of 42 gives
                                // 42, and an id that does not parse as an int gives 0.
                                int id = 0;
                                int.TryParse(recording.Id.ToString(), out id);
                                // Setting deleteFailed makes OnWork return false instead of
                                // pushing a partly edited database.
                                if (!db.Delete(id))
                                {
                                    Loger.WriteLine("DeletedVoiceMemo failed: " + recording.FileName, LogLevel.Warning);
                                    deleteFailed = true;
                                    return false;
                                }

                                // For example, "a.m4a" deletes "/Recordings/a.m4a" and
                                // "/Recordings/a.waveform". The results of these device deletes
                                // are not checked.
                                if (owner.DeviceInfo.OSVersionCode.Major < 15)
                                {
                                    string filePath = "/Recordings/" + recording.FileName;
                                    string filewavForm = "/Recordings/" + Path.GetFileNameWithoutExtension(filePath) + ".waveform";

                                    owner.Device.BaseDevice.FileService.DeleteFile(filePath);
                                    owner.Device.BaseDevice.FileService.DeleteFile(filewavForm);
                                }
                                else
                                {
                                    // From 15 on, the backup file is marked first and then the
                                    // item's own Delete is called. The marking result is not used.
                                    DeleteVoiceMemoFile(recording);

                                    recording.Delete();
                                }
                            }
                        }
                        return true;
                    }

                }
            }
            return false;
        }

        private bool DeleteVoiceMemoFile(IRecordingMedia item)
        {
            if (item != null)
            {
                // This local variable hides the field, which is why the field is reached as
                // this.owner below.
                string owner = "MediaDomain";
                // The file is looked up in MediaDomain under "Library/Recordings/<FileName>". A
                // file that is missing from the backup returns true.
                string relativePath = System.IO.UnixPath.Combine("Library/Recordings", item.FileName);
                string udid = BackupService.GetBackupFileId(owner, relativePath);

                string deviceFilePath = this.owner.BackupDirectoryInfo.GetBackupFilePath(udid);

                if (File.Exists(deviceFilePath))
                    return MbdbFileHelper.SetNewFileMbdb(this.owner.BackupDirectoryInfo.FullName, this.owner.Version, udid, deviceFilePath);

              
            }
            return true;
        }
    }
}
