/*
 * Runs a backup or restore between two devices as one task: it checks that the destination will
 * accept protected data, copies the source's device info, then runs one sub-transfer per selected
 * item, in list order. A failed check cancels the whole task before anything is copied. Each
 * sub-transfer is created, waited on and cleared one at a time, so at most one is held in a field
 * when Cancel runs. Sub-task progress and step events are relayed upward through this task's own
 * progress and OnCurrentStepChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TunesGo.DeviceRes.Transfer;
using ZALRELIN.Device;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class BackupRestoreTask : AsyncTask
    {
        public delegate void CurentStepChanged(object obj, IAsyncTaskStepEventArgs e);
        /// <summary>
        /// Source and destination devices are fixed for the task's lifetime and are used by every
        /// sub-transfer.
        /// </summary>
        IMobileDevice sourceDevice;
        IMobileDevice destDevice;
        IList<BackupRestoreItem> transferItems;
        /// <summary>
        /// Holds the running sub-transfer that has no dedicated field (music, video, photo, app,
        /// app data); Cancel reaches it through this field.
        /// </summary>
        AsyncTask transferTask;
        BackupRestoreSMS transferSMSTask;
        BackupRestoreCalllog transferCalllogTask;
        BackupRestoreContacts transferContactsTask;
        BackupRestoreCalendar transferCalendarTask;
        /// <summary>
        /// Only written inside this class, where it is set to Transfered just before the iOS thread
        /// refresh at the end of OnWork.
        /// </summary>
        SmsStepStates smsStepState;
        public event CurentStepChanged OnCurrentStepChanged;

        /// <summary>
        /// Set when the destination check fails, so callers can tell a task that never began
        /// copying apart from one cancelled mid-way.
        /// </summary>
        public bool IsUnStart
        {
            get;
            private set;
        }

        /// <summary>
        /// When true, every save check is skipped and the flag is passed on to the contact,
        /// call-log, calendar and SMS transfers.
        /// </summary>
        private bool IsErased;
        public BackupRestoreTask(IMobileDevice sourceDevice, IMobileDevice destDevice, 
            IList<BackupRestoreItem> transferItems,bool isErased=false)
        {
            this.sourceDevice = sourceDevice;
            this.destDevice = destDevice;
            this.transferItems = transferItems;
            IsErased = isErased;
        }

        public SmsStepStates SmsStepState
        {
            get { return smsStepState; }
            private set { smsStepState = value; }
        }

        /// <summary>
        /// Runs a single save check on the destination: the SMS manager when hasSms is set,
        /// otherwise the contact manager, so with both flags only the SMS check runs. It returns
        /// true when the manager has no prepare interface, when IsErased is set, or when the check
        /// task is null. On Android with SMS, a successful check is followed by loading thread
        /// statistics, and that result becomes the return value.
        /// </summary>
        private bool PerpareLoadForCheckPassword(bool hasSms, bool hasContact)
        {
            bool success = true;
            IMobilePrepareSaveSync prepareObj = null;
            if (hasSms)
                prepareObj = destDevice.SmsManager as IMobilePrepareSaveSync;
            else if (hasContact)
                prepareObj = destDevice.ContactManager as IMobilePrepareSaveSync;

            if (prepareObj != null && (!IsErased))
            {
                IAsyncTask task = null;
                task = prepareObj.CheckSave(PurposeOfPrepareSave.Backup, null, null);
                if (task != null)
                {
                    // Relays the check's step events to OnCurrentStepChanged so the UI can react
                    // to each stage of the check.
                    task.StepChanged += new IAsyncTaskStepEventHandler(this.StepChangedForSmsOpreation);
                    success = task.WaitDone();
                    task = null;
                }
          
                // Runs only when the check succeeded; a failed check returns false without loading
                // statistics.
                if (hasSms && destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android && success)
                {
                    task = (destDevice.SmsManager.Threads as IMobileStatistics).LoadStat(null, destDevice.SmsManager.Threads);
                    if (task != null)
                    {
                        task.StepChanged += new IAsyncTaskStepEventHandler(this.StepChangedForSmsOpreation);
                        success = task.WaitDone();
                    }
                }
            }
            return success;
        }

        protected override bool OnWork(object workUserState)
        {
            bool success = true;

            #region CheckPassword
            // This first pass only decides which save check to run; the copying happens in the
            // second loop below.
            bool hasMessage = false;
            bool hasContact = false;
            foreach (var item in transferItems)
            {
                // On Android, SMS, calendar and call-log items all count as messages. On iOS only
                // SMS does, so an iOS calendar or call-log item sets neither flag.
                if ((item is SmsBackupRestoreItem || item is CalendarBackUpRestoreItem || item is CalllogBackUpRestoreItem) && destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                        hasMessage = true;
                }
                else if (item is SmsBackupRestoreItem && destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS)
                {
                    hasMessage = true;
                }
                else if (item is ContactBackupRestoreItem)
                {
                    hasContact = true;
                }
            }

            if (!IsErased && (hasContact || hasMessage))
            {
                // A failed check marks the task both cancelled and unstarted and returns before
                // device info or any item is copied.
                if (!PerpareLoadForCheckPassword(hasMessage, hasContact))
                {
                    IsCancelled = true;
                    IsUnStart = true;
                    return false;
                }
            }
            #endregion

            // Copies device info before any item, so it is written even if the task is later
            // cancelled mid-transfer.
            TransferBackupDeviceInfo();

            foreach (var item in transferItems)
            {
                // Each branch re-reads IsCancelled, so after a cancel the remaining items are
                // skipped. The loop still runs to its end, and the iOS refresh below may still
                // follow.
                if (item is MusicBackupRestoreItem && !IsCancelled)
                {
                    transferTask = new BackupRestoreMusic(sourceDevice, destDevice, item);
                    ((BaseAsyncTask)transferTask).ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                    transferTask.WaitDone();
                    // Clearing the field after WaitDone means Cancel only reaches the transfer
                    // that is still running.
                    transferTask = null;
                }
                else if (item is VideoBackupRestoreItem && !IsCancelled)
                {
                    transferTask = new BackupRestoreVideo(sourceDevice, destDevice, item);
                    ((BaseAsyncTask)transferTask).ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                    transferTask.WaitDone();
                    transferTask = null;
                }
                else if (item is PhotoBackupRestoreItem && !IsCancelled)
                {
                    transferTask = new BackupRestorePhoto(sourceDevice, destDevice, item);
                    ((BaseAsyncTask)transferTask).ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                    transferTask.WaitDone();
                    transferTask = null;
                }
                else if (item is ContactBackupRestoreItem && !IsCancelled)
                {
                    var checkPasswordSuccess = true;//用来决定是否实行转移
                    IMobilePrepareSaveSync prepareObj = destDevice.ContactManager as IMobilePrepareSaveSync;
                    // Only restores run the per-item check; a backup goes straight to the
                    // transfer.
                    if (prepareObj != null && !IsErased&&item.CurTransferType==TransferType.Restore)
                    {
                        IAsyncTask task = null;
                        task = prepareObj.CheckSave(PurposeOfPrepareSave.Backup, null, null);
                        if (task != null)
                        {
                            task.StepChanged += new IAsyncTaskStepEventHandler(this.StepChangedForSmsOpreation);
                            checkPasswordSuccess = task.WaitDone();
                            task = null;
                        }
                    }
                    // If the destination check fails, this item is skipped and the loop moves on
                    // to the next one.
                    if (checkPasswordSuccess)
                    {
                        transferContactsTask = new BackupRestoreContacts(sourceDevice, destDevice, item, IsErased);
                        ((BaseAsyncTask)transferContactsTask).ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                        transferContactsTask.OnloadStepChanged += new BackupRestoreContacts.OnLoadStepChanged(this.StepChangedForSmsOpreation);
                        transferContactsTask.WaitDone();
                        transferContactsTask = null;
                    }
                   
                }
                else if (item is CalllogBackUpRestoreItem && !IsCancelled)
                {
                    IMobilePrepareSaveSync prepareObj = destDevice.CallManager as IMobilePrepareSaveSync;
                    if (prepareObj != null && !IsErased && item.CurTransferType == TransferType.Restore)
                    {
                        IAsyncTask task = null;
                        task = prepareObj.CheckSave(PurposeOfPrepareSave.Backup, null, null);
                        if (task != null)
                        {
                            // Step events from this check go to the restore page's handler, not to
                            // OnCurrentStepChanged.
                            task.StepChanged += new IAsyncTaskStepEventHandler(Restore.RestorePage.Instance.OnSafeCheckSaveStepChanged);
                            task.WaitDone();
                            task = null;
                        }
                    }
                        // The call-log transfer is created whatever the check above returned.
                        transferCalllogTask = new BackupRestoreCalllog(sourceDevice, destDevice, item, IsErased);
                        ((BaseAsyncTask)transferCalllogTask).ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                        transferCalllogTask.OnloadStepChanged += new BackupRestoreCalllog.OnLoadStepChanged(this.StepChangedForSmsOpreation);
                        transferCalllogTask.WaitDone();
                        transferCalllogTask = null;
                }
                else if (item is CalendarBackUpRestoreItem && !IsCancelled)
                {
                    var checkPasswordSuccess = true;
                    IMobilePrepareSaveSync prepareObj = destDevice.CalendarManager as IMobilePrepareSaveSync;
                    if (prepareObj != null && !IsErased && item.CurTransferType == TransferType.Restore)
                    {
                        IAsyncTask task = null;
                        task = prepareObj.CheckSave(PurposeOfPrepareSave.Backup, null, null);
                        if (task != null)
                        {
                            task.StepChanged += new IAsyncTaskStepEventHandler(this.StepChangedForSmsOpreation);
                            checkPasswordSuccess = task.WaitDone();
                            task = null;
                        }
                    }
                    if (checkPasswordSuccess)
                    {
                        transferCalendarTask = new BackupRestoreCalendar(sourceDevice, destDevice, item, IsErased);
                        ((BaseAsyncTask)transferCalendarTask).ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                        transferCalendarTask.OnloadStepChanged += new BackupRestoreCalendar.OnLoadStepChanged(this.StepChangedForSmsOpreation);
                        transferCalendarTask.WaitDone();
                        transferCalendarTask = null;
                    }
                   
                }
                else if (item is SmsBackupRestoreItem && !IsCancelled)
                {
                    // Sets the flag again here so the iOS thread refresh after the loop runs
                    // whenever an SMS item was transferred.
                    hasMessage = true;
                    transferSMSTask = new BackupRestoreSMS(sourceDevice, destDevice, item, IsErased);
                    ((BaseAsyncTask)transferSMSTask).ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                    transferSMSTask.OnSMSTransStepChanged += new BackupRestoreSMS.SMSTransStepChanged(this.StepChangedForSmsOpreation);
                    transferSMSTask.OnloadStepChanged += new BackupRestoreSMS.OnLoadStepChanged(this.StepChangedForSmsOpreation);
                    transferSMSTask.WaitDone();
                    transferSMSTask = null;
                }
                else if (item is AppBackupRestoreItem && !IsCancelled)
                {
                    transferTask = new BackupRestoreApp(sourceDevice, destDevice, item);
                    ((BaseAsyncTask)transferTask).ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                    transferTask.WaitDone();
                    transferTask = null;
                }
                else if (item is AppDataBackupRestoreItem && !IsCancelled)
                {
                    transferTask = new BackupRestoreAppData(sourceDevice, destDevice, item);
                    ((BaseAsyncTask)transferTask).ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                    transferTask.WaitDone();
                    transferTask = null;
                }
            }



            // After all items, an iOS destination that received messages refreshes its SMS
            // threads. The code casts the SMS manager to the prepare interface without a null
            // check and waits with a limit of 120000.
            if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS && hasMessage)
            {
                this.smsStepState = SmsStepStates.Transfered;
                var task = (destDevice.SmsManager as IMobilePrepareSaveSync).CheckSave(PurposeOfPrepareSave.RefreshThrad, null, null);
                task.StepChanged += new IAsyncTaskStepEventHandler(this.StepChangedForSmsOpreation);
                task.WaitDone(120000);
            }

            // Cancellation at any point makes OnWork return false and sets the result to
            // Cancelled, whatever the sub-tasks reported.
            if (IsCancelled)
            {
                success = false;
                ((BaseAsyncTask)this).Result = SyncResult.Cancelled;
            }

            return success;
        }

        /// <summary>
        /// Sets the flag first, so the OnWork loop stops starting new items, then cancels whichever
        /// sub-transfer field is still set and clears it.
        /// </summary>
        public override void Cancel()
        {
            IsCancelled = true;
            if (transferTask != null)
            {
                ((BaseAsyncTask)transferTask).Cancel();
                transferTask = null;
            }
            if (transferSMSTask != null)
            {
                ((BaseAsyncTask)transferSMSTask).Cancel();
                transferSMSTask = null;
            }
            if (transferCalllogTask != null)
            {
                ((BaseAsyncTask)transferCalllogTask).Cancel();
                transferCalllogTask = null;
            }
            if (transferContactsTask != null)
            {
                ((BaseAsyncTask)transferContactsTask).Cancel();
                transferContactsTask = null;
            }
            if (transferCalendarTask != null)
            {
                ((BaseAsyncTask)transferCalendarTask).Cancel();
                transferCalendarTask = null;
            }
            base.Cancel();
        }

        private void StepChangedForSmsOpreation(object sender, IAsyncTaskStepEventArgs e)
        {
            // Copies the delegate to a local before the null check, so a handler removed on
            // another thread between the check and the call cannot cause a null call.
            CurentStepChanged step = OnCurrentStepChanged;
            if (step != null)
            {
                step(sender, e);
            }
        }

        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Percentages from 1 to 99 are forwarded as plain progress. 0 is forwarded only with a
            // UserState, as in the per-file status events from the video transfer
            // (ProgressChangedEventArgs(0, 1)). A plain 0 or a 100 is dropped.
            if (e.ProgressPercentage > 0 && e.ProgressPercentage < 100)
            {
                this.OnProgress(e.ProgressPercentage);
            }
            else if (e.ProgressPercentage == 0 && e.UserState != null)
            {
                this.OnProgress(e);
            }
        }

        /// <summary>
        /// Copies the source device's info onto the destination's info object, then saves it if
        /// that object supports writing and waits for the save. Either step is skipped when the
        /// interface is missing.
        /// </summary>
        private void TransferBackupDeviceInfo()
        {
            IMobileAssignable assignableObj = destDevice.DeviceInfo as IMobileAssignable;
            if (assignableObj != null)
            {
                assignableObj.Assign(sourceDevice.DeviceInfo);
            }
            IMobileWriteSync writeSyncObj = destDevice.DeviceInfo as IMobileWriteSync;
            if (writeSyncObj != null)
            {
                var task = writeSyncObj.Save(null, null);
                if (task != null)
                {
                    task.WaitDone();
                }
                task = null;
            }
        }
    }
}
