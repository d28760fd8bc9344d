/*
 * Copies SMS and MMS conversations from one mobile device to another as a background task. OnWork
 * first runs the destination SMS manager's prepare-save step when it offers one, using
 * erase-and-sync when built with isErased. TransferSms then loads each source thread, recreates it
 * with its messages and attachments on the destination, and saves them in one of three ways: one
 * by one, as a whole batch after the loop, or inside a transaction committed at the end. Progress
 * leaves through OnProgress and TransferDataFinished, from the per-message save callback or from
 * the batch and commit progress handlers, all sharing transferedCount. The sub-task being waited
 * on is kept in curTask so Cancel can stop it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Transfer
{
    public partial class TransferSMSTask : AsyncTask
    {
        #region Delegates
        public delegate void OnLoadStepChanged(object sender, IAsyncTaskStepEventArgs e);
        public delegate void SMSTransStepChanged(object obj, IAsyncTaskStepEventArgs e);
        /// <summary>
        /// Raised with the step events of the batch save and commit tasks, which
        /// StepChangedForSmsOpreation forwards.
        /// </summary>
        public event SMSTransStepChanged OnSMSTransStepChanged;
        /// <summary>
        /// Raised with the step events of the destination's prepare-save task, which
        /// OnLoadSMSStepChanged forwards.
        /// </summary>
        public event OnLoadStepChanged OnloadStepChanged;
        #endregion
        /// <summary>
        /// Holds the prepare-save task only while OnWork waits on it; it is null before and after.
        /// </summary>
        IAsyncTask loadTask = null;
        /// <summary>
        /// True once the destination's BeginTransaction succeeded. While it is set, saves and
        /// uploads are queued without waiting, and the finally block of TransferSms commits or
        /// rolls back the work.
        /// </summary>
        private bool inTransaction;
        private TransferContentsItem transferItem;
        private IMobileDevice sourceDevice;
        private IMobileDevice destDevice;
        /// <summary>
        /// The load, save, upload or commit task currently running, so that Cancel can reach it; it
        /// is reset to null after each wait.
        /// </summary>
        private IAsyncTask curTask;
        private bool IsErased;
        /// <summary>
        /// Messages reported as transferred so far. SingleSmsSaved advances it by one per save; the
        /// batch and commit progress handlers set it from a percentage.
        /// </summary>
        public int TransferedCount
        {
            get
            {
                return transferedCount;
            }
        }
        /// <summary>
        /// Cancels this task and then whichever sub-task curTask holds, so a blocking WaitDone
        /// inside TransferSms can return.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (curTask != null)
                curTask.Cancel();
        }
        /// <summary>
        /// isErased picks the erase-and-sync purpose for the destination's prepare-save step
        /// instead of keeping existing data.
        /// </summary>
        public TransferSMSTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferContentsItem transferItem, bool isErased = false)
        {
            this.sourceDevice = sourceDevice;
            this.destDevice = destDevice;
            this.transferItem = transferItem;
            IsErased = isErased;
        }
        /// <summary>
        /// The prepare-save step runs only when the destination SMS manager implements
        /// IMobilePrepareSaveSync. The method returns false if cancelled before or after that step,
        /// and otherwise returns what TransferSms returns.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            if (IsCancelled)
                return false;

            IMobilePrepareSaveSync prepareSync = destDevice.SmsManager as IMobilePrepareSaveSync;
            if (prepareSync != null)
            {
                PurposeOfPrepareSave syncPurpose = PurposeOfPrepareSave.PrepareSaveExistingData;
                if (IsErased)
                    syncPurpose = PurposeOfPrepareSave.PrepareSaveEraseAndSync;
                loadTask = prepareSync.PrepareSave(syncPurpose, null);
                if (loadTask != null)
                {
                    // Subscribing before WaitDone lets a step listener set e.Cancel and abort the
                    // preparation while it runs.
                    loadTask.StepChanged += new IAsyncTaskStepEventHandler(OnLoadSMSStepChanged);
                    loadTask.WaitDone();
                    loadTask = null;
                }
            }
            // A cancel raised during preparation, where OnLoadSMSStepChanged sets IsCancelled,
            // stops the task here before any data is written.
            if (IsCancelled)
                return false;
            return TransferSms();
        }
        #region Sms function

        private void PrepareSave()
        {
        }
        /// <summary>
        /// Forwards the prepare-save step to listeners first. If one of them sets e.Cancel, the
        /// prepare task is cancelled and disposed, and this task is marked cancelled and cancelled
        /// too.
        /// </summary>
        void OnLoadSMSStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            if (OnloadStepChanged != null)
            {
                OnloadStepChanged(sender, e);
            }
            if (e.Cancel)
            {
                loadTask.Cancel();
                loadTask.Dispose();
                IsCancelled = true;
                Cancel();
            }
        }
        /// <summary>
        /// Forwards batch-save and commit steps to listeners. A requested cancel acts only while
        /// loadTask is still set.
        /// </summary>
        void StepChangedForSmsOpreation(object sender, IAsyncTaskStepEventArgs e)
        {
            if (OnSMSTransStepChanged != null)
            {
                OnSMSTransStepChanged(sender, e);
            }
            if (e.Cancel)
            {
                if (loadTask != null)
                {
                    loadTask.Cancel();
                    this.IsCancelled = true;
                }
            }

        }
        /// <summary>
        /// Rebuilds every source thread and message on the destination and saves them according to
        /// the destination's supported sync methods. It returns false when cancelled mid-loop or
        /// when an exception is caught. Otherwise it returns true, or the WaitDone result of the
        /// batch save when that save is waited on.
        /// </summary>
        bool TransferSms()
        {
            bool result = true;
            ISmsManager sourceSmsManager = sourceDevice.SmsManager;
            ISmsManager destSmsManager = destDevice.SmsManager;
            ISmsThreadList destThreads = destDevice.SmsManager.Threads;
            // For WS destinations an extra dummy message is saved and deleted for each changed
            // thread after its messages are copied.
            bool isWin8Platform = destDevice.DeviceInfo.OSPlatform == MobilePlatformID.WS;
            // Messages from an SmsBackup source whose state is Received are written as Outgoing.
            bool srcIsSMSBackUp = sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.SmsBackup;
            MobileSyncMethods thSyncMethods = destSmsManager.Threads.SupportSyncMethods;
            // With smart sync, each thread and each message is saved on its own as it is built,
            // and SingleSmsSaved counts the progress.
            supportSmartSync = (thSyncMethods & MobileSyncMethods.smart) == MobileSyncMethods.smart;
            // With Transaction support, the work is committed only after the whole loop, provided
            // the manager also implements IMobileTransaction, which is checked next.
            bool supportsTransaction = (thSyncMethods & MobileSyncMethods.Transaction) == MobileSyncMethods.Transaction;
            bool sendTextOnly = false; 

            IMobileTransaction dataTransaction = null;
            if (supportsTransaction)
            {
                dataTransaction = destSmsManager as IMobileTransaction;
                supportsTransaction = (dataTransaction != null);
            }
            // Without a transaction batchCount stays 1; it is used only as the argument to Commit.
            int batchCount = 1;
            if (supportsTransaction)
            {
                // BeginTransaction may return false. In that case inTransaction stays false and
                // every save below is waited on one at a time.
                inTransaction = dataTransaction.BeginTransaction();
                batchCount = dataTransaction.BatchCount;
            }
            try
            {
                // The source thread list must be loaded before Count and the indexer are used.
                sourceSmsManager.Threads.Load().WaitDone();
                // Threads are visited from the last index down to 0.
                for (int t = sourceSmsManager.Threads.Count - 1; t >= 0; t--)
                {
                    if (IsCancelled)
                        return false;
                    ISmsThread sourceThread = sourceSmsManager.Threads[t];
                    // A thread's messages are loaded only when they are not yet synchronized. The
                    // load is waited on so Items is complete before copying.
                    if (sourceThread.Items.SyncState != SyncState.Synchronized)
                    {
                        curTask = sourceThread.Items.Load();
                        curTask.WaitDone();
                        curTask = null;
                    }

                    if (IsCancelled)
                        return false;

                    string[] numbers = sourceThread.Numbers;
                    // A thread counts as empty when it has no numbers or when its first number is
                    // null or empty. For example, Numbers = { "" } gives isEmpty = true, and the
                    // destination thread is created with the single number "Draft".
                    bool isEmpty = (numbers == null || numbers.Length == 0 ||
                        string.IsNullOrEmpty(numbers[0]));
                    string[] numbersTr = isEmpty ? new string[] { "Draft" } : numbers;
                    // The destination thread keeps the source thread's Id and Time.
                    ISmsThread destThread = destThreads.Add(sourceThread.Id, numbersTr, sourceThread.Time);
                    // With smart sync the new thread is saved before its messages are added.
                    // Outside a transaction the code waits for that save.
                    if ((thSyncMethods & MobileSyncMethods.smart) == MobileSyncMethods.smart)
                    {
                        curTask = destThread.Save(OnSaveSmsCompleted);
                        if (!inTransaction)
                        {
                            curTask.WaitDone();
                        }
                        curTask = null;
                    }
                    // True only for a non-empty thread with two or more numbers, e.g. { "a", "b"
                    // }.
                    bool isMms = !isEmpty && numbersTr != null && numbersTr.Length > 1;
                    foreach (ISmsItem sourceItem in sourceThread.Items)
                    {
                        if (IsCancelled)
                            return false;
                        string number = sourceItem.Number;
                        // A message without its own number falls back to the thread's first
                        // number, which may itself be empty.
                        if (string.IsNullOrEmpty(number))
                        {
                            number = numbers != null && numbers.Length != 0 ? numbers[0] : sourceItem.Number;
                        }
                        // On Symbian destinations, a message that still has no number is given
                        // "Draft".
                        if (string.IsNullOrEmpty(number) && destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Symbian)
                        {
                            number = "Draft";
                        }
                        // Type, number and body are set when the item is created; send state, read
                        // flag, time and subject are copied next.
                        ISmsItem destItem = destThread.Items.Add(sourceItem.SmsType, number, sourceItem.Body);
                        SmsSendState srcSendState = sourceItem.SendState;
                        if (srcIsSMSBackUp && srcSendState == SmsSendState.Received)
                        {
                            srcSendState = SmsSendState.Outgoing;
                        }
                        destItem.SendState = srcSendState;
                        destItem.Read = sourceItem.Read;
                        destItem.Time = sourceItem.Time;
                        destItem.Subject = sourceItem.Subject;
                        // AddAttachments creates the destination attachments and returns the pairs
                        // whose content still has to be uploaded. Inside a transaction the uploads
                        // are queued at once; otherwise they run after the message save below.
                        Dictionary<IAttachment, IAttachment> attachments = AddAttachments(sourceItem, destItem, inTransaction);
                        if (inTransaction && attachments != null && attachments.Count > 0)
                        {
                            TransferAttachments(sourceItem, destItem, inTransaction, attachments);
                        }
                        if (supportSmartSync)
                        {
                            // SingleSmsSaved counts this message when its save completes, whether
                            // it succeeded or failed.
                            curTask = destItem.Save(SingleSmsSaved);
                            if (!inTransaction)
                            {
                                // A failed wait leaves result unchanged; for an MMS it only sets
                                // sendTextOnly.
                                if (curTask.WaitDone() == false)
                                {
                                    if (!sendTextOnly)
                                    {
                                        try
                                        {
                                            if (sourceItem.SmsType == SmsType.Mms)
                                                sendTextOnly = true;
                                        }
                                        catch (Exception e)
                                        {
                                            Trace.WriteLine(e.StackTrace);
                                        }
                                    }
                                }
                            }
                            curTask = null;
                        }
                       
                        // Outside a transaction, attachment uploads start only after the message
                        // save above has finished.
                        if(!inTransaction)
                        {
                            if(attachments != null && attachments.Count > 0)
                            {
                                TransferAttachments(sourceItem, destItem, inTransaction, attachments);
                            }
                        }
                    }
                    // On WS destinations, unless the connection is in PhotoImport mode, each
                    // changed thread gets a dummy message that is saved, then deleted and saved
                    // again.
                    if (isWin8Platform && destDevice.Connection.Mode != DeviceConnectionMode.PhotoImport && destThread.ItemState != DataItemState.Unchanged)
                    {
                        
                        // The dummy message uses the source thread's first number, or an empty
                        // string when the thread has none.
                        string firstNmu = numbers != null && numbers.Length != 0 ? numbers[0] : string.Empty;
                        ISmsItem dummyItem = destThread.Items.Add(SmsType.Sms, firstNmu, "Dummy Message");
                        curTask = dummyItem.Save();
                        if (!inTransaction)
                        {
                            curTask.WaitDone();
                        }
                        curTask = null;
                        dummyItem.Delete();
                        curTask = dummyItem.Save();
                        // The save after Delete may return null, so the second wait is guarded.
                        if (curTask != null)
                        {
                            if (!inTransaction)
                            {
                                curTask.WaitDone();
                            }
                            curTask = null;
                        }
                    }
                }

                // In batch mode, where the masked sync method equals batch exactly, the whole
                // thread list is saved once after the loop, with progress from
                // curTask_ProgressChanged. The save repeats only while retrySave is set, and the
                // flag is cleared before each repeat.
                if ((thSyncMethods & MobileSyncMethods.Mask) == MobileSyncMethods.batch)
                {
                    for (; ; )
                    {
                        curTask = destDevice.SmsManager.Threads.Save(OnSaveSmsCompleted);
                        curTask.StepChanged += new IAsyncTaskStepEventHandler(StepChangedForSmsOpreation);
                        curTask.ProgressChanged += curTask_ProgressChanged;
                        if (!inTransaction)
                        {
                            // Inside a transaction the save is not waited on here, so result stays
                            // true and the commit in the finally block finishes the work.
                            result = curTask.WaitDone();
                            curTask = null;
                        }
                        if (!retrySave)
                            break;
                        retrySave = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the transfer with false, but the finally block still commits
                // or rolls back an open transaction.
                Loger.WriteLine(e.Message, LogLevel.ERROR);
                result = false;
            }
            finally
            {
                // If an open transaction was cancelled, it is rolled back and pending destination
                // changes are rejected. Otherwise it is committed with batchCount and waited on,
                // with progress from OnCommitProgress and failures handled by OnBatchCommit.
                if (inTransaction)
                {
                    if (IsCancelled)
                    {
                        dataTransaction.Rollback();
                        destDevice.SmsManager.Threads.RejectChanges();
                    }
                    else
                    {
                        curTask = dataTransaction.Commit(batchCount, OnBatchCommit);
                        curTask.StepChanged += new IAsyncTaskStepEventHandler(StepChangedForSmsOpreation);
                        curTask.ProgressChanged += OnCommitProgress;
                        curTask.WaitDone();
                        curTask = null;
                    }
                }
            }
           
            return result;
        }
        /// <summary>
        /// Turns the commit percentage into a message count out of transferItem.TotalCount and
        /// reports only the increase since the last call. For example, TotalCount 200 at 30% gives
        /// finishCount 60; with 45 already counted it reports 15 and sets transferedCount to 60. It
        /// is skipped under smart sync, where SingleSmsSaved already counts each message.
        /// </summary>
        private void OnCommitProgress(object obj, ProgressChangedEventArgs e)
        {
            if (!supportSmartSync)
            {
                int finishCount = e.ProgressPercentage * transferItem.TotalCount / 100;
                ProgressChangedEventArgs args = new ProgressChangedEventArgs(0, finishCount - transferedCount);
                this.OnProgress(args);
                ReportTransferCount(finishCount - transferedCount);
                transferedCount = finishCount;
                transferItem.TitleText = string.Format(transferItem.Title, "(" + transferedCount.ToString() + "/" + (transferItem.TotalCount).ToString() + ")");
                Console.WriteLine(e.ProgressPercentage);
            }
        }
        /// <summary>
        /// Does the same percentage-to-count conversion for the batch save, but only outside a
        /// transaction. Inside one it reports nothing, and commit progress goes through
        /// OnCommitProgress.
        /// </summary>
        private void curTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (!inTransaction)
            {
                int finishCount = e.ProgressPercentage * transferItem.TotalCount / 100;
                ProgressChangedEventArgs args = new ProgressChangedEventArgs(0, finishCount - transferedCount);
                this.OnProgress(args);
                ReportTransferCount(finishCount - transferedCount);
                transferedCount = finishCount;
                transferItem.TitleText = string.Format(transferItem.Title, "(" + transferedCount.ToString() + "/" + (transferItem.TotalCount).ToString() + ")");
                Console.WriteLine(e.ProgressPercentage);
            }
        }
        /// <summary>
        /// Any commit result other than Success rejects all pending changes on the destination
        /// thread list.
        /// </summary>
        private void OnBatchCommit(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result != SyncResult.Success)
            {
                destDevice.SmsManager.Threads.RejectChanges();
            }
        }
        /// <summary>
        /// Set inside TransferSms from the destination's sync methods; the save and progress
        /// handlers read it.
        /// </summary>
        bool supportSmartSync = false;
        private int transferedCount = 0;
        /// <summary>
        /// Incremented by SingleSmsSaved for each save that fails.
        /// </summary>
        private int transferFailedCount = 0;
        /// <summary>
        /// When set during a batch save, TransferSms saves the thread list once more.
        /// </summary>
        bool retrySave = false;
        /// <summary>A thread or thread list save that failed is logged; the messages are counted as each is saved.</summary>
        private void OnSaveSmsCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Failed)
            {
                Loger.WriteLine("Save SMS failed: " + e.ErrorText, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Runs once per message save in smart-sync mode. It counts the message, also counting
        /// failures in transferFailedCount, fills the title's format slot with text such as
        /// "(12/200)", and reports a progress step of 1.
        /// </summary>
        void SingleSmsSaved(object sender, SyncCompletedEventArgs e)
        {
            transferedCount++;
            transferItem.TitleText = string.Format(transferItem.Title, "(" + transferedCount.ToString() + "/" + (transferItem.TotalCount).ToString() + ")");
            if (e.Result == SyncResult.Failed)
            {
                transferFailedCount++;
            }
            ProgressChangedEventArgs args = new ProgressChangedEventArgs(0, 1);
            this.OnProgress(args);
            ReportTransferCount(1);
        }
        /// <summary>
        /// Receives the number of messages newly transferred with each progress report.
        /// </summary>
        public event TransferFinishedHandler TransferDataFinished;
        /// <summary>
        /// Creates a destination attachment for every source attachment except application/smil,
        /// copying title, MIME type and media type, and assigns properties when the destination is
        /// IMobileAssignable. It returns null when the source has no attachments. A failure on one
        /// attachment is traced and the rest continue.
        /// </summary>
        Dictionary<IAttachment, IAttachment> AddAttachments(ISmsItem sourceItem, ISmsItem destItem, bool inTransaction)
        {
            if (sourceItem.Attachments == null || sourceItem.Attachments.Count == 0)
                return null;
            Dictionary<IAttachment, IAttachment> dstAttachments = new Dictionary<IAttachment, IAttachment>();
            foreach (IAttachment attachment in sourceItem.Attachments)
            {
                try
                {
                    if (string.Equals(attachment.MimeType, "application/smil"))
                        continue;
                    string fileName = attachment.FileName;
                    // A name without an extension gets one from its MIME type; if the lookup
                    // returns "jpg", "image1" becomes "image1.jpg". Characters that are invalid in
                    // file names are then replaced with spaces.
                    if (!string.IsNullOrEmpty(fileName) && string.IsNullOrEmpty(Path.GetExtension(fileName)))
                    {
                        string ext = MimeTypes.ExtensionByMimeType(attachment.MimeType);
                        if (!string.IsNullOrEmpty(ext))
                        {
                            fileName = fileName + "." + ext;
                        }
                    }
                    string nameTransferred = PathUtils.ReplaceFileNameInvalidChars(fileName, ' ');
                    IAttachment dstAttachment;
                    // vCard and unnamed attachments are created but left out of the returned map,
                    // so no content upload follows for them.
                    if (string.IsNullOrEmpty(nameTransferred) || attachment.MediaType==MediaType.VCard)
                    {
                        dstAttachment = destItem.Attachments.Add(
                            attachment.Title, nameTransferred, attachment.MimeType, attachment.MediaType);
                    }
                    else
                    {
                        dstAttachment = destItem.Attachments.Add(
                            attachment.Title, nameTransferred, attachment.MimeType, attachment.MediaType);
                        dstAttachments.Add(attachment, dstAttachment);
                    }
                    IMobileAssignable asgDstAttachment = dstAttachment as IMobileAssignable;
                    if (asgDstAttachment != null)
                    {
                        asgDstAttachment.Assign(attachment);
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e);
                }
            }
            return dstAttachments;
        }
        /// <summary>
        /// Uploads each paired attachment and removes the destination attachment from the message
        /// when its upload fails.
        /// </summary>
        protected void TransferAttachments(ISmsItem sourceItem, ISmsItem destItem, bool inTransaction, Dictionary<IAttachment, IAttachment> attachments)
        {
            if (attachments != null)
            {
                foreach(KeyValuePair<IAttachment, IAttachment> pair in attachments)
                {
                    IAttachment srcAttachment = pair.Key;
                    IAttachment dstAttachment = pair.Value;
                    if (!TransferAttachment(srcAttachment, dstAttachment, inTransaction))
                    {
                        destItem.Attachments.Remove(dstAttachment);
                    }
                }
            }
        }
        /// <summary>
        /// Returns false without uploading when either device is offline, when the task is
        /// cancelled, or when an exception is caught. Otherwise it assigns properties and starts a
        /// Put from the source media. Inside a transaction, success only means the task started;
        /// outside one it is the WaitDone result.
        /// </summary>
        protected bool TransferAttachment(IFileMedia sourceMedia, IFileMedia destMedia, bool inTransaction)
        {
            if (!destDevice.Connection.IsOnline || !sourceDevice.Connection.IsOnline)
            {
                return false;
            }
            Stream stream = null;
            try
            {
                IMobileAssignable assignable = destMedia as IMobileAssignable;
                if (assignable != null)
                {
                    assignable.Assign(sourceMedia);
                }

                bool result = false;
                if (IsCancelled)
                    return false;

                // stream travels as the user state, and OnUploadCompleted closes it when it is a
                // Stream.
                curTask = destMedia.Put(new DeviceFileProvider(sourceMedia, false), OnUploadCompleted, stream);
                result = curTask != null;
                if (!inTransaction)
                {
                    result = curTask.WaitDone();
                }
                return result;
            }
            catch (Exception e)
            {
                Loger.Write("TransferAttachment Error: ", e);
            }
            return false;
        }
        void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            Stream stream = e.UserState as Stream;
            if (stream != null)
                stream.Close();
        }


        /// <summary>
        /// Raises TransferDataFinished with the count of newly transferred messages when a listener
        /// is attached.
        /// </summary>
        private void ReportTransferCount(int count)
        {
            if (TransferDataFinished != null)
            {
                TransferDataFinished(count);
            }
        }
        #endregion
    }
}
