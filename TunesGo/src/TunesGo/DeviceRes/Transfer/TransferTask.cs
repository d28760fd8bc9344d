/*
 * Runs a list of transfer items between two devices one after another as a single background task,
 * handing each item to a task for its kind: music, video, playlist, contact, SMS or photo. When
 * SMS or contact items are present and the destination is not being erased, a check-save pass must
 * succeed first, or the whole task stops as not started. Progress, step events and transferred
 * counts from each sub-task are forwarded to this task's listeners. The running sub-task is kept
 * in a field so Cancel can reach it. For SMS on WS destinations, a post-import check runs after
 * all items.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using ZALRELIN.Common;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.Transfer
{
    public class TransferTask : AsyncTask
    {

        public delegate void CurentStepChanged(object obj, IAsyncTaskStepEventArgs e);
        public delegate void OnLoadSMSStepChanged(object sender, IAsyncTaskStepEventArgs e);
        /// <summary>
        /// Receives step events from the contact and SMS sub-tasks and from the contact check-save,
        /// all passed through StepChangedForSmsOpreation.
        /// </summary>
        public event CurentStepChanged OnCurrentStepChanged;
        public event OnLoadSMSStepChanged OnloadSMSStepChanged;
        /// <summary>
        /// Each sub-task field is set only while that sub-task runs, so Cancel can cancel it.
        /// </summary>
        TransferMusicTask musicTransferTask;
        TransferVideoTask videoTransferTask;
        AsyncTask playlistTransferTask;
        TransferPhotoTask photoTransferTask;
        TransferContactTask contactTransferTask;
        TransferSMSTask smsTransferTask;
        SmsTransferItem item1;
        SmsStepStates smsStepState;
        /// <summary>
        /// Set to Transfered just before the post-import check on WS destinations that received
        /// SMS.
        /// </summary>
        public SmsStepStates SmsStepState { get { return smsStepState; } private set { smsStepState = value; } }
        int TotalCount = 0;
        int TransferedCount = 0;
        int currentPercent = 0;
        /// <summary>
        /// True when the opening check-save failed and no item was transferred.
        /// </summary>
        public bool IsUnStart { get; private set; }
        private bool IsErased;
        private IMobileDevice sourceDevice;
        private IMobileDevice destDevice;
        IList<TransferContentsItem> transferItems;
        public TransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, IList<TransferContentsItem> transferItems, bool isErased = false)
        {
            this.sourceDevice = sourceDevice;
            this.destDevice = destDevice;
            this.transferItems = transferItems;
            IsErased = isErased;
        }

        /// <summary>
        /// Runs the destination's check-save for SMS, or for contacts when no SMS item is present,
        /// and returns its WaitDone result. It returns true when IsErased is set, when the manager
        /// offers no check-save, or when no task is returned. Step events go to the transfer page's
        /// safe-check handler. After a successful check, a Symbian SMS destination also loads its
        /// thread statistics, and that result is returned.
        /// </summary>
        bool PerpareLoadForCheckPassword(bool hasSms, bool hasContact)
        {
            bool result = true;
            IMobilePrepareSaveSync prepareSync = null;
            if (hasSms)
            {
                prepareSync = destDevice.SmsManager as IMobilePrepareSaveSync;
            }
            else if (hasContact)
            {
                prepareSync = destDevice.ContactManager as IMobilePrepareSaveSync;
            }
            if (prepareSync != null && !IsErased)
            {
                IAsyncTask task = null;
                task = prepareSync.CheckSave(PurposeOfPrepareSave.PrepareSaveExistingData, null);

                if (task != null)
                {
                    task.StepChanged += TransferPage.Instance.OnSafeCheckSaveStepChanged;
                    result = task.WaitDone();
                    task = null;
                }
                if (hasSms && destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Symbian && result)
                {
                    task = (destDevice.SmsManager.Threads as IMobileStatistics).LoadStat(null, destDevice.SmsManager.Threads);
                    if (task != null)
                    {
                        task.StepChanged += TransferPage.Instance.OnSafeCheckSaveStepChanged;
                        result = task.WaitDone();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false when the opening check fails or when the task was cancelled by the end.
        /// Otherwise it returns true, whatever each sub-task returned.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            bool result = true;
            bool hasSms = false, hasContact = false;
            // The first pass only detects whether any SMS or contact item is present.
            foreach (TransferContentsItem item in transferItems)
            {
                if (item is SmsTransferItem)
                {
                    hasSms = true;
                }
                else if (item is ContactTransferItem)
                {
                    hasContact = true;
                }
            }
            // A failed check marks the task as cancelled and not started before any item runs.
            if (!IsErased && ((hasContact || hasSms) && !PerpareLoadForCheckPassword(hasSms, hasContact)))
            {
                IsCancelled = true;
                IsUnStart = true;
                return false;
            }

            // Items run in list order and each is waited on to completion. Once the task is
            // cancelled, the remaining items are skipped.
            foreach (TransferContentsItem tItem in transferItems)
            {

                if (tItem is MusicTransferItem && !this.IsCancelled)
                {
                    musicTransferTask = new TransferMusicTask(sourceDevice, destDevice, tItem);

                    musicTransferTask.ProgressChanged += task_ProgressChanged;
                    musicTransferTask.TransferDataFinished += ReprotTransferCount;
                    musicTransferTask.WaitDone();
                    // Clearing the field after the wait keeps Cancel from reaching a finished
                    // task.
                    musicTransferTask = null;

                }
                if (tItem is VideoTransferItem && !this.IsCancelled)
                {
                    videoTransferTask = new TransferVideoTask(sourceDevice, destDevice, tItem);
                    videoTransferTask.ProgressChanged += task_ProgressChanged;
                    videoTransferTask.TransferDataFinished += ReprotTransferCount;
                    videoTransferTask.WaitDone();
                    videoTransferTask = null;

                }
                if (tItem is PlaylistTransferItem && !this.IsCancelled)
                {
                    playlistTransferTask = new TransferPlayListTask(sourceDevice, destDevice, tItem);
                    playlistTransferTask.ProgressChanged += task_ProgressChanged;
                    playlistTransferTask.WaitDone();
                    playlistTransferTask = null;
                }
                // Contacts get their own check-save unless the destination is being erased. A
                // false result skips only the contact transfer; the other items still run.
                if (tItem is ContactTransferItem && !this.IsCancelled)
                {
                    bool notChange = true;
                    IMobilePrepareSaveSync prepareSync = destDevice.ContactManager as IMobilePrepareSaveSync;
                    if (prepareSync != null && !IsErased)
                    {
                        IAsyncTask task = null;
                        task = prepareSync.CheckSave(PurposeOfPrepareSave.PrepareSaveExistingData);

                        // Safe Check
                        if (task != null)
                        {
                            task.StepChanged += StepChangedForSmsOpreation;
                            notChange = task.WaitDone();
                            task = null;
                        }
                    }
                    if (notChange)
                    {
                        contactTransferTask = new TransferContactTask(sourceDevice, destDevice, tItem, IsErased);
                        contactTransferTask.ProgressChanged += task_ProgressChanged;
                        contactTransferTask.OnloadStepChanged += StepChangedForSmsOpreation;
                        contactTransferTask.TransferDataFinished += ReprotTransferCount;
                        contactTransferTask.WaitDone();
                        contactTransferTask = null;
                    }

                }
                if (tItem is SmsTransferItem && !this.IsCancelled)
                {
                    item1 = tItem as SmsTransferItem;
                    hasSms = true;
                    smsTransferTask = new TransferSMSTask(sourceDevice, destDevice, tItem, IsErased);
                    smsTransferTask.ProgressChanged += task_ProgressChanged;
                    smsTransferTask.OnSMSTransStepChanged += StepChangedForSmsOpreation;
                    smsTransferTask.OnloadStepChanged += StepChangedForSmsOpreation;
                    smsTransferTask.TransferDataFinished += ReprotTransferCount;
                    smsTransferTask.WaitDone();
                    smsTransferTask = null;
                }
                if (tItem is PhotoTransferItem && !this.IsCancelled)
                {
                    photoTransferTask = new TransferPhotoTask(sourceDevice, destDevice, tItem);
                    photoTransferTask.ProgressChanged += task_ProgressChanged; ;
                    photoTransferTask.TransferDataFinished += ReprotTransferCount;
                    photoTransferTask.WaitDone();
                    photoTransferTask = null;
                }
            }
            // After all items, a WS destination that received SMS runs the after-import
            // check-save, waiting on it with a limit of 2 * 60 * 1000 = 120000.
            if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.WS && hasSms)
            {
                smsStepState = SmsStepStates.Transfered;
                IMobilePrepareSaveSync checkSync = destDevice.SmsManager as IMobilePrepareSaveSync;
                IAsyncTask checkTask = checkSync != null ? checkSync.CheckSave(PurposeOfPrepareSave.PrepareSaveAfterImport) : null;
                if (checkTask != null)
                {
                    checkTask.StepChanged += StepChangedForSmsOpreation;
                    checkTask.WaitDone(2 * 60 * 1000);
                }
            }
            // A cancelled run reports SyncResult.Cancelled as well as returning false.
            if (IsCancelled)
            {
                result = false;
                this.Result = SyncResult.Cancelled;
            }
            return result;
        }
        void StepChangedForSmsOpreation(object sender, IAsyncTaskStepEventArgs e)
        {
            if (OnCurrentStepChanged != null)
            {
                OnCurrentStepChanged(sender, e);
            }
        }
        /// <summary>
        /// Sets IsCancelled first so OnWork skips the remaining items, then cancels and clears
        /// whichever sub-task is running before the base cancel.
        /// </summary>
        public override void Cancel()
        {
            IsCancelled = true;
            if (musicTransferTask != null)
            {
                musicTransferTask.Cancel();
                musicTransferTask = null;
            }
            if (videoTransferTask != null)
            {
                videoTransferTask.Cancel();
                videoTransferTask = null;
            }
            if (playlistTransferTask != null)
            {
                playlistTransferTask.Cancel();
                playlistTransferTask = null;
            }
            if (contactTransferTask != null)
            {
                contactTransferTask.Cancel();
                contactTransferTask = null;
            }
            if (smsTransferTask != null)
            {
                smsTransferTask.Cancel();
                smsTransferTask = null;
            }
            if (photoTransferTask != null)
            {
                photoTransferTask.Cancel();
                photoTransferTask = null;
            }
            base.Cancel();
        }
        /// <summary>
        /// Percentages strictly between 0 and 100 are passed on as a percentage. A 0 percentage
        /// carrying a UserState is passed on whole, such as the SMS task's (0, 15) count delta.
        /// Exactly 100, values outside 0 to 100, and 0 without a UserState are dropped.
        /// </summary>
        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage > 0 && e.ProgressPercentage < 100)
            {
                base.OnProgress(e.ProgressPercentage);
                return;
            }
            if (e.ProgressPercentage == 0 && e.UserState != null)
            {
                this.OnProgress(e);
            }
        }
        public event TransferFinishedHandler TransferDataFinished;
        /// <summary>
        /// Forwards each sub-task's transferred count to this task's TransferDataFinished
        /// listeners.
        /// </summary>
        private void ReprotTransferCount(int count)
        {
            if (TransferDataFinished != null)
            {
                TransferDataFinished(count);
            }
        }
    }

}
