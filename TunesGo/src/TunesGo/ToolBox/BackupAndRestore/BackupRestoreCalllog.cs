/*
 * Copies call log entries from a source device to a destination device as one step of a backup or
 * restore run. For a restore, the destination call manager is first prepared through a
 * prepare-save task, which can erase it, and that task's step events are forwarded to subscribers.
 * Each source entry is skipped when an equivalent one is already on the destination; otherwise it
 * is added and, with item sync, saved and awaited. Lists that support only batch saving are
 * written at the end. curTask holds the awaited task so Cancel can stop it.
 */
using System;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace TunesGo.ToolBox.BackupAndRestore
{
    /// <summary>
    /// BackupRestoreCalllog
    /// </summary>
    public class BackupRestoreCalllog : TransferMediaBase
    {
        #region OnLoadStep
        public delegate void OnLoadStepChanged(object sender, IAsyncTaskStepEventArgs e);
        /// <summary>
        /// OnLoadStepChanged
        /// </summary>
        public event OnLoadStepChanged OnloadStepChanged;
        #endregion

        #region Var
        private IAsyncTask curTask;
        private IAsyncTask loadTask;
        /// <summary>
        /// 标记设备是否已经被擦除
        /// </summary>
        private bool IsErased;
        #endregion

        #region Constructor and Deconstructor
        /// <summary>
        /// Cancel
        /// </summary>
        public override void Cancel()
        {
            // Cancels the task being awaited, then sets the flag checked before each call log
            // entry.
            if (curTask != null)
            {
                curTask.Cancel();
            }
            IsCancelled = true;
        }

        /// <summary>
        /// BackupRestoreCalllog
        /// </summary>
        /// <param name="sourceDevice"></param>
        /// <param name="destDevice"></param>
        /// <param name="backupRestoreItem"></param>
        public BackupRestoreCalllog(IMobileDevice sourceDevice, IMobileDevice destDevice, BackupRestoreItem backupRestoreItem, bool isErased = false)
            : base(sourceDevice, destDevice, backupRestoreItem)
        {
            this.IsErased = isErased;
        }
        #endregion

        #region Implementation

        protected override bool OnWork(object workUserState)
        {
            if (IsCancelled)
            {
                return false;
            }

            // Preparation, which may erase the destination, happens only for a restore.
            if (backupRestoreItem.CurTransferType == TransferType.Restore)
                PerpareTransfer();
            if (IsCancelled)
            {
                return false;
            }

            bool deviceItemSync = (destDevice.CallManager.CallLog.SupportSyncMethods & MobileSyncMethods.Item) == MobileSyncMethods.Item;

            foreach (ICallItem calllogitem in sourceDevice.CallManager.CallLog)
            {
                if (IsCancelled)
                    return false;

                // An entry already present counts as transferred and updates the title, but raises
                // no progress event. For example, with 10 entries of which 4 exist, the counter
                // still reaches 10.
                if (CheckCallLogExist(calllogitem, destDevice.CallManager))
                {
                    transferedCount++;
                    backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");
                }
                else
                {
                    ICallItem callitem = destDevice.CallManager.CallLog.Add(calllogitem.Number, calllogitem.Time, calllogitem.Duration, calllogitem.CallType);
                    if (deviceItemSync)
                    {
                        curTask = callitem.Save(null, null);
                        // The entry counts only when WaitDone reports success, so a failed save
                        // leaves transferedCount unchanged.
                        if (curTask.WaitDone())
                        {
                            transferedCount++;
                        }
                        curTask = null;
                    }
                    else
                    {
                        // Without item sync, the entry counts as soon as it is added, though
                        // BatchSaveInner writes it later.
                        transferedCount++;
                    }
                    backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");
                    OnProgressChange();
                }
            }

            BatchSaveInner();
            return base.OnWork(workUserState);
        }

        /// <summary>
        /// 擦除恢复数据前准备，主要对设备进行擦除
        /// </summary>
        /// <returns></returns>
        private bool PerpareTransfer()
        {
            // Only a call manager that implements IMobilePrepareSaveSync is prepared. The method
            // always returns true and OnWork ignores the result.
            IMobilePrepareSaveSync pss = destDevice.CallManager as IMobilePrepareSaveSync;
            if (pss != null)
            {
                PurposeOfPrepareSave pts = PurposeOfPrepareSave.Backup | PurposeOfPrepareSave.Resotre;
                if (IsErased)
                {
                    pts = PurposeOfPrepareSave.FormatBackup;
                }

                loadTask = pss.PrepareSave(pts, null, null);
                if (loadTask != null)
                {
                    loadTask.StepChanged += new IAsyncTaskStepEventHandler(OnLoadSMSStepChanged);
                    loadTask.WaitDone();
                    loadTask = null;
                }
            }
            return true;
        }

        private void OnLoadSMSStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            if (this.OnloadStepChanged != null)
            {
                this.OnloadStepChanged(sender, e);
            }
            // A cancel requested by a subscriber during a step disposes the prepare task and marks
            // the run cancelled, so OnWork returns false after preparation.
            if (e.Cancel == true)
            {
                this.loadTask.Cancel();
                this.loadTask.Dispose();
                IsCancelled = true;
                this.Cancel();
            }
        }
        /// <summary>
        /// OnProgressChange
        /// </summary>
        private void OnProgressChange()
        {
            System.ComponentModel.ProgressChangedEventArgs progress = new System.ComponentModel.ProgressChangedEventArgs(0, 1);
            OnProgress(progress);
        }

        #endregion

        #region Batch save
        /// <summary>
        /// BatchSaveInner
        /// </summary>
        protected void BatchSaveInner()
        {
            // Runs only when Batch is set and Item is not; with Item set, each entry was already
            // saved in OnWork.
            if ((destDevice.CallManager.CallLog.SupportSyncMethods & (MobileSyncMethods.Batch | MobileSyncMethods.Item)) == MobileSyncMethods.Batch)
            {
                IAsyncTask task = destDevice.CallManager.CallLog.Save(null, null);
                curTask = task;
                if (task != null)
                {
                    task.WaitDone();
                }
                curTask = null;
            }
        }

        /// <summary>
        /// Loads the destination log if it is not yet Loaded, then scans the whole log for every
        /// source entry. A match needs the same CallType, times less than one second apart
        /// (12:00:00.4 and 12:00:01.2 differ by 0.8 s and match) and numbers that
        /// PhoneNumberUtils.compare accepts.
        /// </summary>
        private bool CheckCallLogExist(ICallItem callItem, ICallManager destCallManager)
        {
            bool result = false;
            if (destCallManager.CallLog.SyncState != SyncState.Loaded)
            {
                curTask = destCallManager.CallLog.Load(null, null);
                curTask.WaitDone();
                curTask = null;
            }
            foreach (ICallItem destCallItem in destCallManager.CallLog)
            {
                bool timeSame = Math.Abs((callItem.Time - destCallItem.Time).TotalSeconds) < 1;
                if (callItem.CallType == destCallItem.CallType
                    && timeSame == true
                    && PhoneNumberUtils.compare(callItem.Number, destCallItem.Number))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        #endregion
    }
}
