/*
 * Runs the full iOS wipe as an ordered chain of subtasks chosen by FullWipeCategory flags: prepare
 * check, apps, media, photos, fill data, then settings reset. A stage runs only if the previous
 * selected stage succeeded and the task is not cancelled, and every stage after apps waits one
 * second first. Each subtask's progress is forwarded through OnStepTaskProgressChanged under its
 * own step. eraserTask and fillTask keep the running subtasks so that Cancel can stop them.
 * EraserResetTask is the settings path for iOS 14 and later: it sends an erase request over the
 * backup service and then reboots.
 */
using System;

using ZALRELIN.Common;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.Speculation.FirmwareEraser;
using ZALRELIN.Device.IOS.iTunesBackup;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.FullWipe
{
    using Common = ZALRELIN.Common;
    internal class FulliOSWipeTask : EraserTask
    {
        WipeDevice owner;
        FillDataTask fillTask;
        FullWipeCategory wipeCategory;
        /// <summary>
        /// Each stage overwrites this field, so Cancel reaches only the most recent non-fill
        /// subtask.
        /// </summary>
        AsyncTask eraserTask;

        public FulliOSWipeTask(WipeDevice owner, FullWipeCategory wipeCategory, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            CurrentStep = WipePrivatedStep.None;
            this.wipeCategory = wipeCategory;
        }
        /// <summary>
        /// IsCancelled is set first so OnWork skips later stages; then any held subtask is
        /// cancelled and dropped.
        /// </summary>
        public override void Cancel()
        {
            this.IsCancelled = true;

            if (eraserTask != null)
            {
                eraserTask.Cancel();
                eraserTask = null;
            }

            if (fillTask != null)
            {
                fillTask.Cancel();
                fillTask = null;
            }
        }

        protected override bool OnWork(object userState)
        {
            // ret starts as true, so with no flags set OnWork returns true without doing any work.
            bool ret = true;

            if ((wipeCategory & FullWipeCategory.Prepare) == FullWipeCategory.Prepare)
            {
                ret = CheckEraserPrepare();
            }

            if (ret && (wipeCategory & FullWipeCategory.Apps) == FullWipeCategory.Apps && !IsCancelled)
            {
                ret = EraserApps();
            }

            if (ret && (wipeCategory & FullWipeCategory.Medias) == FullWipeCategory.Medias && !IsCancelled)
            {
                Sleep(1000);
                ret = EraserMedias();
            }

            if (ret && (wipeCategory & FullWipeCategory.Photos) == FullWipeCategory.Photos && !IsCancelled)
            {
                Sleep(1000);
                ret = EraserPhotos();
            }

            if (ret && (wipeCategory & FullWipeCategory.FillData) == FullWipeCategory.FillData && !IsCancelled)
            {
                Sleep(1000);
                ret = FillData();
            }

            if (ret && (wipeCategory & FullWipeCategory.Setting) == FullWipeCategory.Setting && !IsCancelled)
            {
                Sleep(1000);
                ret = ResetSetting();
            }
            
            return ret;
        }

        private bool CheckEraserPrepare()
        {
            Loger.WriteLine("Start CheckPrepare", Common.LogLevel.Debug);

            SetNextStep(WipePrivatedStep.Prepare);
            eraserTask = new RestoreCheckSaveTask(owner.Device.BaseDevice, null, null);
            eraserTask.ProgressChanged += OnStepTaskProgressChanged;

            // The stage weights are prepare 0.05, apps, media and photos 0.1 each, and fill 0.55,
            // which total 0.9 before settings takes RemainWeight.
            return ExecuteTask(eraserTask, CurrentStep.ToString(), CurrentStep, 0.05);
        }

        private bool EraserApps()
        {
            Loger.WriteLine("Start Eraser Apps", Common.LogLevel.Debug);

            SetNextStep(WipePrivatedStep.App);
            eraserTask = new EraserAppsTask(owner, null, null);
            eraserTask.ProgressChanged += OnStepTaskProgressChanged;

            return ExecuteTask(eraserTask, CurrentStep.ToString(), CurrentStep, 0.1);
        }

        private bool EraserMedias()
        {
            Loger.WriteLine("Start Eraser Medias", Common.LogLevel.Debug);

            SetNextStep(WipePrivatedStep.Media);
            eraserTask = new EraserMediaTask(owner, null, null);
            eraserTask.ProgressChanged += OnStepTaskProgressChanged;

            return ExecuteTask(eraserTask, CurrentStep.ToString(), CurrentStep, 0.1);
        }

        private bool EraserPhotos()
        {
            Loger.WriteLine("Start Eraser Photos", Common.LogLevel.Debug);

            SetNextStep(WipePrivatedStep.Photo);
            eraserTask = new EraserPhotosTask(owner, null, null);
            eraserTask.ProgressChanged += OnStepTaskProgressChanged;

            return ExecuteTask(eraserTask, CurrentStep.ToString(), CurrentStep, 0.1);
        }

        private bool ResetSetting()
        {
            Loger.WriteLine("Start Reset Setting", Common.LogLevel.Debug);

            SetNextStep(WipePrivatedStep.Setting);

            // iOS 13 and lower restore a built reset backup from
            // ApplicationData/DataEraser_Temp/<UDID>, while later majors use EraserResetTask; for
            // example, 12.4 goes to ResetSettingTask and 15.0 goes to EraserResetTask.
            if (owner.Device.BaseDevice.Info.ProductVersion.Major <= 13)
            {
                string BackupPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "DataEraser_Temp", owner.Device.BaseDevice.UDID);

                // SetCleariCloudAccount is not called here, so ResetSettingTask keeps its default
                // of false.
                eraserTask = new ResetSettingTask(owner, BackupPath, null, null);
                eraserTask.ProgressChanged += OnStepTaskProgressChanged;

                return ExecuteTask(eraserTask, CurrentStep.ToString(), CurrentStep, RemainWeight);
            }
            else
            {
                eraserTask = new EraserResetTask(owner.Device.BaseDevice, null, null);
                eraserTask.ProgressChanged += OnStepTaskProgressChanged;

                return ExecuteTask(eraserTask, CurrentStep.ToString(), CurrentStep, RemainWeight);
            }
        }

        private bool FillData()
        {
            Loger.WriteLine("Start Advanced Eraser", Common.LogLevel.Debug);

            SetNextStep(WipePrivatedStep.FillData);

            fillTask = new FillDataTask(owner, null, null);
            fillTask.ProgressChanged += OnStepTaskProgressChanged;

            return ExecuteTask(fillTask, CurrentStep.ToString(), CurrentStep, 0.55);
        }
    }

    class EraserResetTask : AsyncTask
    {
        private AMDevice device;

        public EraserResetTask(AMDevice device, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.device = device;
        }

        /// <summary>
        /// When the erase step reports success, progress goes to 95, the device is rebooted, and
        /// progress goes to 100; otherwise progress goes straight to 100 and the result is false.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            if (EraserResetSetting())
            {
                OnProgress(95);
                device.Reboot(DeviceShutdownKind.Reboot);
                OnProgress(100);

                return true;
            }

            OnProgress(100);

            return false;
        }

        /// <summary>
        /// If the mobilebackup2 service starts, it sends a DLMessageProcessMessage array holding an
        /// EraseDevice dictionary, and the using block disposes the service afterward.
        /// </summary>
        private bool EraserResetSetting()
        {
            using (BackupService mobilebackup2Client = new BackupService(device))
            {
                if (mobilebackup2Client.Start())
                {
                    var dict = new Serialization.NSArray();
                    dict.Add("DLMessageProcessMessage");

                    var dict2 = new Serialization.NSDictionary();
                    dict2.Add("MessageName", "EraseDevice");
                    dict.Add(dict2);

                    mobilebackup2Client.SendBinaryPacket(dict);
                }

                return true;
            }
        }
    }
}
