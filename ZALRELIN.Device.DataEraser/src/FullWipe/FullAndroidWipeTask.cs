/*
 * Runs an Android wipe as one EraserTask that carries out each step selected in the
 * FullWipeCategory flags, one after another on the OnWork thread. GetStep counts the selected
 * flags so that each finished step reports an equal share through OnStepChanged. Each step method
 * marks its step with SetNextStep and starts a sub task or a device manager job, with
 * OnStepTaskProgressChanged attached to its progress. It then blocks in WaitDone and reports the
 * step's status. The flag set by Cancel is checked between steps and inside some steps, and a set
 * flag makes the whole task return false.
 */
using System.ComponentModel;
using ZALRELIN.Common;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.FullWipe
{
	/// <summary>
	/// Runs the chosen Android wipe steps in a fixed order: prepare, media, photos, apps, private
	/// data, fill and settings.
	/// </summary>
	internal class FullAndroidWipeTask : EraserTask
	{
		/// <summary>
		/// Milliseconds; the longest wait for each app, media and photo wipe task.
		/// </summary>
		public const int WaitWipeOutTime = 180000;

		/// <summary>
		/// Supplies AndroidDevice for the media and photo steps and is passed to every sub task.
		/// </summary>
		private WipeDevice owner;

		/// <summary>
		/// Bit flags; a step runs only when all of its bits are set in this value.
		/// </summary>
		private FullWipeCategory wipeCategory;

		/// <summary>
		/// Holds the last sub task created by WipeApp, WipePrivateData, FillData or
		/// WipeSettingData. The media and photo jobs stay in locals, so while they run Cancel
		/// cannot reach them and only sets the flag.
		/// </summary>
		private AsyncTask task;

		public FullAndroidWipeTask(WipeDevice owner, FullWipeCategory wipeCategory, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
		{
			this.owner = owner;
			this.wipeCategory = wipeCategory;
			// Starts at None; the Prepare branch assigns CurrentStep directly, while the other
			// steps call SetNextStep before reading it.
			this.CurrentStep = WipePrivatedStep.None;
		}

		/// <summary>
		/// Records the cancel, so the steps not yet begun are skipped, and cancels the running sub
		/// task once one has been created.
		/// </summary>
		public override void Cancel()
		{
			base.IsCancelled = true;
			// Null until the first step that stores a sub task runs, so a cancel before then only
			// sets the flag.
			if (this.task != null)
			{
				Loger.WriteLine("FullAndroidWipeTask Cacel", LogLevel.Free);
				this.task.Cancel();
			}
		}
        protected override bool OnWork(object userstate)
        {
            int stepCount = this.GetStep();
            // Each chosen step is worth an equal share, e.g. 4 steps give 0.25. With no step
            // chosen this divides by zero and gives infinity.
            double perStep = 1.0 / (double)stepCount * 1.0;
            // This running total is only written to the log; the progress that callers see comes
            // from the OnStepChanged calls.
            double progress = 0.0;
            Loger.WriteLine("Step count is: " + stepCount, LogLevel.Free);
            Loger.WriteLine("Per Step progress is: " + perStep, LogLevel.Free);
            if ((this.wipeCategory & FullWipeCategory.Prepare) == FullWipeCategory.Prepare)
            {
                // Prepare does no device work: it marks itself 100 percent done and reports its
                // share with a normal status.
                this.CurrentStep = WipePrivatedStep.Prepare;
                this.SetStepProgress(this.CurrentStep, 100.0);
                base.OnStepChanged(this.CurrentStep.ToString(), this.CurrentStep, perStep, 0, TaskCompletedStatus.Normal);
                progress += perStep;
                Loger.WriteLine("Prepare step complete, progress:" + progress, LogLevel.Free);
            }
            if ((this.wipeCategory & FullWipeCategory.Medias) == FullWipeCategory.Medias)
            {
                // Each step checks the cancel flag before starting; a running step is stopped only
                // through Cancel on its sub task.
                if (!base.IsCancelled)
                {
                    // The step's bool result is ignored, so a failed step still counts as done.
                    this.WipeMedia();
                    // Moves the overall progress forward by this step's share; the step method has
                    // already reported its own status by name.
                    base.OnStepChanged(perStep);
                    progress += perStep;
                    Loger.WriteLine("Eraser Medias step complete, progress:" + progress, LogLevel.Free);
                }
            }
            if ((this.wipeCategory & FullWipeCategory.Photos) == FullWipeCategory.Photos)
            {
                if (!base.IsCancelled)
                {
                    this.WipePhoto();
                    base.OnStepChanged(perStep);
                    progress += perStep;
                    Loger.WriteLine("Eraser Photos step complete, progress:" + progress, LogLevel.Free);
                }
            }
            if ((this.wipeCategory & FullWipeCategory.Apps) == FullWipeCategory.Apps)
            {
                if (!base.IsCancelled)
                {
                    this.WipeApp();
                    base.OnStepChanged(perStep);
                    progress += perStep;
                    Loger.WriteLine("Eraser Apps step complete, progress:" + progress, LogLevel.Free);
                }
            }
            if ((this.wipeCategory & FullWipeCategory.PrivateData) == FullWipeCategory.PrivateData)
            {
                if (!base.IsCancelled)
                {
                    this.WipePrivateData();
                    base.OnStepChanged(perStep);
                    progress += perStep;
                    Loger.WriteLine("Eraser PrivateData step complete, progress:" + progress, LogLevel.Free);
                }
            }
            if ((this.wipeCategory & FullWipeCategory.FillData) == FullWipeCategory.FillData)
            {
                if (!base.IsCancelled)
                {
                    this.FillData();
                    base.OnStepChanged(perStep);
                    progress += perStep;
                    Loger.WriteLine("FillData step complete, progress:" + progress, LogLevel.Free);
                }
            }
            if ((this.wipeCategory & FullWipeCategory.Setting) == FullWipeCategory.Setting)
            {
                if (!base.IsCancelled)
                {
                    this.WipeSettingData();
                    base.OnStepChanged(perStep);
                    progress += perStep;
                    Loger.WriteLine("Eraser Setting step complete, progress:" + progress, LogLevel.Free);
                }
            }
            // A cancel at any point, even one arriving after the last step has finished, makes the
            // task return false; failed steps do not.
            if (base.IsCancelled)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Must count the same flags OnWork checks, or the per step share will not sum to 1.
        /// </summary>
        private int GetStep()
        {
            int length = 0;
            if ((this.wipeCategory & FullWipeCategory.Prepare) == FullWipeCategory.Prepare)
            {
                length++;
            }
            if ((this.wipeCategory & FullWipeCategory.Medias) == FullWipeCategory.Medias)
            {
                length++;
            }
            if ((this.wipeCategory & FullWipeCategory.Photos) == FullWipeCategory.Photos)
            {
                length++;
            }
            if ((this.wipeCategory & FullWipeCategory.Apps) == FullWipeCategory.Apps)
            {
                length++;
            }
            // The order here differs from OnWork, which does not matter because only the count is
            // used.
            if ((this.wipeCategory & FullWipeCategory.Setting) == FullWipeCategory.Setting)
            {
                length++;
            }
            if ((this.wipeCategory & FullWipeCategory.FillData) == FullWipeCategory.FillData)
            {
                length++;
            }
            if ((this.wipeCategory & FullWipeCategory.PrivateData) == FullWipeCategory.PrivateData)
            {
                length++;
            }
            return length;
        }
        
        /// <summary>
        /// The sub-task steps share one sequence: SetNextStep, create the task, hook its progress,
        /// Start, then wait in WaitDone.
        /// </summary>
        private bool WipeApp()
        {
            Loger.WriteLine("Android App Earse...", LogLevel.Free);
            base.SetNextStep(WipePrivatedStep.App);
            // Stored in the task field so that Cancel can stop it while the wait below blocks.
            this.task = new WipeAppTask(this.owner, null, null);
            this.task.ProgressChanged += new ProgressChangedEventHandler(this.OnStepTaskProgressChanged);
            this.task.Start();
            ((BaseAsyncTask)this.task).WaitDone(WaitWipeOutTime);
            // The WaitDone result is not read; only the cancel flag decides between Cancelled and
            // Normal, so a failed uninstall still reports Normal.
            if (base.IsCancelled)
            {
                Loger.WriteLine("WipeApp Canceled", LogLevel.Error);
                base.OnStepChanged(this.CurrentStep.ToString(), this.CurrentStep, TaskCompletedStatus.Cancelled);
                return false;
            }
            base.OnStepChanged(this.CurrentStep.ToString(), this.CurrentStep, TaskCompletedStatus.Normal);
            return true;
        }
        private bool WipeMedia()
        {
            Loger.WriteLine("Android Media Earse...", LogLevel.Free);
            base.SetNextStep(WipePrivatedStep.Media);
            AndroidDevice device = this.owner.AndroidDevice;
            IMobilePrepareSaveSync task = device.MusicManager;
            // The cancel flag is checked before each manager's job starts, but Cancel does not
            // stop a job that is already being waited on.
            if (task != null && !base.IsCancelled)
            {
                // Music and then video are wiped, each waiting at most 180 s; a missing manager is
                // skipped.
                IAsyncTask prepareTask = task.PrepareSave(PurposeOfPrepareSave.Wipe, null, null);
                prepareTask.ProgressChanged += new ProgressChangedEventHandler(this.OnStepTaskProgressChanged);
                prepareTask.WaitDone(WaitWipeOutTime);
            }
            task = device.VideoManager;
            if (task != null && !base.IsCancelled)
            {
                IAsyncTask prepareTask = task.PrepareSave(PurposeOfPrepareSave.Wipe, null, null);
                prepareTask.ProgressChanged += new ProgressChangedEventHandler(this.OnStepTaskProgressChanged);
                prepareTask.WaitDone(WaitWipeOutTime);
            }
            // Always reports Normal and returns true, even when the cancel flag skipped one or
            // both jobs.
            base.OnStepChanged(this.CurrentStep.ToString(), this.CurrentStep, TaskCompletedStatus.Normal);
            return true;
        }
        private bool WipePhoto()
        {
            Loger.WriteLine("Android Photo Earse...", LogLevel.Free);
            base.SetNextStep(WipePrivatedStep.Photo);
            AndroidDevice device = this.owner.AndroidDevice;
            // Removes the DCIM folder through an adb shell before the photo manager wipe.
            base.ExecuteTask(AdbHelper.Execute(" shell rm -r crash /sdcard/DCIM", device.DeviceInfo.PSN, null, null));
            // The adb removal above runs without a cancel check; after a cancel only this photo
            // manager job is skipped.
            IMobilePrepareSaveSync task = this.owner.AndroidDevice.PhotoManager;
            if (task != null && !base.IsCancelled)
            {
                // The callbacks are null, so completion is seen only through WaitDone; progress
                // arrives through the handler attached next.
                IAsyncTask prepareTask = task.PrepareSave(PurposeOfPrepareSave.Wipe, null, null);
                prepareTask.ProgressChanged += new ProgressChangedEventHandler(this.OnStepTaskProgressChanged);
                prepareTask.WaitDone(WaitWipeOutTime);
            }
            base.OnStepChanged(this.CurrentStep.ToString(), this.CurrentStep, TaskCompletedStatus.Normal);
            return true;
        }
        private bool FillData()
        {
            Loger.WriteLine("Android Fill Data...", LogLevel.Free);
            base.SetNextStep(WipePrivatedStep.FillData);
            // Like WipeSettingData, this step waits 300000, longer than the WaitWipeOutTime used
            // by the app, media and photo steps.
            this.task = new AndroidFillDataTask(this.owner, null, null);
            this.task.ProgressChanged += new ProgressChangedEventHandler(this.OnStepTaskProgressChanged);
            this.task.Start();
            ((BaseAsyncTask)this.task).WaitDone(300000);
            if (base.IsCancelled)
            {
                Loger.WriteLine("FillData Canceled", LogLevel.Error);
                base.OnStepChanged(this.CurrentStep.ToString(), this.CurrentStep, TaskCompletedStatus.Cancelled);
                // After a cancel, the later steps are skipped by OnWork's own flag checks, not by
                // this return value.
                return false;
            }
            base.OnStepChanged(this.CurrentStep.ToString(), this.CurrentStep, TaskCompletedStatus.Normal);
            return true;
        }
        private bool WipePrivateData()
        {
            Loger.WriteLine("Android Private Data...", LogLevel.Free);
            base.SetNextStep(WipePrivatedStep.PrivateData);
            this.task = new WipePrivateData(this.owner, null, null);
            this.task.ProgressChanged += new ProgressChangedEventHandler(this.OnStepTaskProgressChanged);
            // The wait after Start passes no time limit, unlike every other step.
            this.task.Start();
            ((BaseAsyncTask)this.task).WaitDone();
            if (base.IsCancelled)
            {
                Loger.WriteLine("WipePrivateData Canceled", LogLevel.Error);
                base.OnStepChanged(this.CurrentStep.ToString(), this.CurrentStep, TaskCompletedStatus.Cancelled);
                return false;
            }
            base.OnStepChanged(this.CurrentStep.ToString(), this.CurrentStep, TaskCompletedStatus.Normal);
            return true;
        }
        private bool WipeSettingData()
        {
            Loger.WriteLine("Android Reset Setting...", LogLevel.Free);
            base.SetNextStep(WipePrivatedStep.Setting);
            this.task = new WipeSettingDataTask(this.owner, null, null);
            this.task.ProgressChanged += new ProgressChangedEventHandler(this.OnStepTaskProgressChanged);
            // Started only if the cancel flag was clear when OnWork reached this step.
            this.task.Start();
            ((BaseAsyncTask)this.task).WaitDone(300000);
            // Reported as done even when cancelled, since this step does not check the cancel
            // flag.
            base.OnStepChanged(this.CurrentStep.ToString(), this.CurrentStep, TaskCompletedStatus.Normal);
            return true;
        }
	}
}
