using System;
using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.Common;
using ZALRELIN.Device.IOS;
using System.IO;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.CustomWipe
{
    /// <summary>
    /// Backs up the chosen stores, erases deleted records in the backup, fills free space, then
    /// restores. Step weights 0.3 + 0.2 + 0.3 + 0.2 add up to 1.
    /// </summary>
    internal class CustomWipeTask : EraserTask
    {
        private WipeDevice owner;
        private WipePrivatedStep CurrentStep;
        private PrivateCategory Category;
        private CustomContentTypes CustomResotreKind;
        private string BackupPath;

        public CustomWipeTask(WipeDevice owner, PrivateCategory category, string BackupPath , SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = owner;
            CurrentStep = WipePrivatedStep.None;
            Category = category;
            this.BackupPath = BackupPath;
            Init();
        }

        protected override bool OnWork(object userstate)
        {
            bool eraserResult = true;
            // Nothing is erased unless the backup succeeded, because the restore writes that
            // backup back to the phone.
            if (!BackupData(0.3))
            {
                Loger.WriteLine("BackupData failed: ", LogLevel.Error);
                return false;
            }

            eraserResult = StartEraser(0.2);
            if (eraserResult)
            {
                // The fill result is ignored. The restore still runs after a failed fill, so the
                // phone gets its data back.
                FillData(0.3);
                eraserResult = RestoreData(0.2);
            }

            return eraserResult;
        }

        /// <summary>
        /// Each run starts with an empty backup folder, so files from an earlier run are never
        /// restored. A failure here is only logged, and the backup step then runs against whatever
        /// folder exists.
        /// </summary>
        private void Init()
        {
            try
            {
                if (System.IO.Directory.Exists(BackupPath))
                {
                    System.IO.Directory.Delete(BackupPath, true);
                }

                System.IO.Directory.CreateDirectory(BackupPath);
            }
            catch (Exception e)
            {
                Loger.WriteLine("Init CustomWipeTask failed: ", e);
            }
        }


        private bool StartEraser(double stepWeight)
        {
             EraserCustomTask task =new EraserCustomTask(
                                                owner,
                                                BackupPath,
                                                Category,
                                                null,
                                                null); 

             bool result = ExecuteTask(task, stepWeight);
             // This is read after the task has run. Only the categories whose erase succeeded are
             // restored.
             CustomResotreKind = task.CustomResotreKind;
             return result;
        }

        private bool BackupData(double stepWeight)
        {
            CurrentStep = WipePrivatedStep.Backup;
            ICustomBackupTask task = owner.Device.IOSConnection.CustomBackup(
                 ExpectTaskState.Completed,
                                           new MutableDirectoryInfo(BackupPath),
                                           null,
                                           null,
                                           true);
            // The backup is limited to the stores the chosen categories need.
            task.AddContentFilter(WipeDevice.GetBackupCustom(Category));

            return ExecuteTask(task,CurrentStep.ToString(),CurrentStep, stepWeight);
        }

        private bool RestoreData(double stepWeight)
        {
            bool restoreResult = false;

            CurrentStep = WipePrivatedStep.Restore;

            IAsyncTask task = owner.Device.IOSConnection.CustomRestore(BackupPath,
                                       string.Empty,
                                       CustomResotreKind,
                                       null,
                                       null);

            restoreResult = ExecuteTask(task, CurrentStep.ToString(), CurrentStep, stepWeight);

            // A failed restore restarts the phone with the restart-for-restore shutdown kind.
            if (!restoreResult)
            {
                owner.Connection.Shutdown(DeviceShutdownKind.RestartForRestore, null, null);
            }

            // The backup folder is removed whether or not the restore succeeded. A failed delete
            // is only logged, and the result is unchanged.
            try
            {
                if (System.IO.Directory.Exists(BackupPath))
                {
                    System.IO.Directory.Delete(BackupPath, true);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine("Delete RestoreData files failed: ", e);
            }

            return restoreResult;
        }

        private bool FillData(double stepWeight)
        {
            Loger.WriteLine("Start Advanced Eraser", LogLevel.User);
            CurrentStep = WipePrivatedStep.FillData;
           
            return base.ExecuteTask(new FillDataTask(owner, null, null), CurrentStep.ToString(), CurrentStep, stepWeight);
        }
    }
}
