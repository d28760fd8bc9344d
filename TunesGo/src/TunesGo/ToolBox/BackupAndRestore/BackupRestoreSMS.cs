/*
 * Copies SMS threads and their messages, with attachments, from the source device's SMS manager to
 * the destination device's as one backup or restore work item. OnWork prepares the destination
 * through PerpareTransfer, then TransferSms walks the source threads, loads each thread's messages
 * and re-creates them on the destination. How data is saved depends on the destination's sync
 * method flags: AutoSave saves each thread and message as it is created, Batch saves the whole
 * thread list at the end, and Transaction queues everything and commits or rolls back in a finally
 * block. Cancel, the step handlers and the loops share IsCancelled, loadTask and curTask, while
 * progress flows through transferedCount, TitleText and OnProgress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;

using ZALRELIN.Device;
using ZALRELIN.Common;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class BackupRestoreSMS : TransferMediaBase
    {
        public delegate void OnLoadStepChanged(object sender, IAsyncTaskStepEventArgs e);
        public delegate void SMSTransStepChanged(object obj, IAsyncTaskStepEventArgs e);
        public event OnLoadStepChanged OnloadStepChanged;
        /// <summary>
        /// Holds the destination's prepare-save task only while PerpareTransfer waits on it, so
        /// Cancel can stop it; it is cleared once the wait ends.
        /// </summary>
        private IAsyncTask loadTask;

        public event SMSTransStepChanged OnSMSTransStepChanged;
        /// <summary>
        /// True only when BeginTransaction succeeded. While it is true, saves and uploads are
        /// started without waiting, and the finally block in TransferSms commits or rolls back.
        /// </summary>
        private bool inTransaction = false;
        /// <summary>
        /// The load, save, upload or commit task currently running, kept so Cancel can stop it;
        /// each step sets it back to null after waiting.
        /// </summary>
        protected IAsyncTask  curTask;
        /// <summary>
        /// When true, the destination is prepared with RestoreAfterErase instead of BackupToMobile.
        /// </summary>
        private bool IsErased = false;

        /// <summary>
        /// While set, the batch save loop runs the thread-list save again. The flag is cleared
        /// before each extra pass.
        /// </summary>
        private bool retrySave = false;
        /// <summary>
        /// Set from the AutoSave flag in TransferSms. It decides whether messages are counted in
        /// the SingleSmsSaved callback or directly in the copy loop.
        /// </summary>
        private bool supportSmartSync;
        /// <summary>
        /// 传输的短信数。
        /// </summary>
        public int TransferedCount => transferedCount;
        public BackupRestoreSMS(IMobileDevice sourceDevice, IMobileDevice destDevice, BackupRestoreItem backupRestoreItem, bool isErased = false)
            : base(sourceDevice, destDevice, backupRestoreItem)
        {
            this.sourceDevice = sourceDevice;
            this.destDevice = destDevice;
            this.backupRestoreItem = backupRestoreItem;
            this.IsErased = isErased;
        }

        /// <summary>
        /// Stops whichever prepare or current task is running, then sets IsCancelled. TransferSms
        /// checks that flag between threads and between messages.
        /// </summary>
        public override void Cancel()
        {
            if (loadTask != null)
            {
                loadTask.Cancel();
            }
            if (curTask != null)
            {
                curTask.Cancel();
            }
            IsCancelled = true;
        }

        /// <summary>
        /// Returns false at once if the job was cancelled before it started. The reported file
        /// count excludes failed saves: 120 counted with 3 failures gives 117.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            if (IsCancelled)
            {
                return false;
            }
            if (backupRestoreItem.CurTransferType == TransferType.Restore)
            {
                PerpareTransfer();
            }
            if (IsCancelled)
            {
                return false;
            }
            bool success = false;
            // PerpareTransfer returns true on every path, so the transfer runs whenever the job
            // was not cancelled.
            if (PerpareTransfer())
            {
                success = TransferSms();
            }
            backupRestoreItem.TransferedFileCount = transferedCount - transferFailedCount;
            return success;
        }

        private bool PerpareTransfer()
        {
            // Only destinations whose SMS manager implements IMobilePrepareSaveSync are prepared.
            // Others go straight to the transfer.
            IMobilePrepareSaveSync syncmgr = destDevice.SmsManager as IMobilePrepareSaveSync;
            if (syncmgr != null)
            {
                PurposeOfPrepareSave purpose = PurposeOfPrepareSave.BackupToMobile;
                if (IsErased)
                    purpose = PurposeOfPrepareSave.RestoreAfterErase;
                loadTask = syncmgr.PrepareSave(purpose, null, null);
                if (loadTask != null)
                {
                    loadTask.StepChanged += new IAsyncTaskStepEventHandler(OnLoadSMSStepChanged);
                    // Blocks until preparation ends. Its steps are relayed through
                    // OnLoadSMSStepChanged, where a listener can cancel.
                    loadTask.WaitDone();
                    loadTask = null;
                }
            }
            return true;
        }

        private void OnLoadSMSStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            // The event is copied to a local first, so a subscriber removed meanwhile does not
            // cause a null call.
            OnLoadStepChanged loadStepChanged = OnloadStepChanged;
            if (loadStepChanged != null)
            {
                loadStepChanged(sender, e);
            }
            // A listener sets e.Cancel to stop the job. The prepare task is then cancelled and
            // disposed, and the whole job is marked cancelled.
            if (e.Cancel)
            {
                loadTask.Cancel();
                loadTask.Dispose();
                IsCancelled = true;
                base.Cancel();
            }
        }
        /// <summary>
        /// Relays save and commit steps to OnSMSTransStepChanged subscribers. A cancel request only
        /// takes effect here while a prepare task is running.
        /// </summary>
        private void StepChangedForSmsOpreation(object sender, IAsyncTaskStepEventArgs e)
        {
            SMSTransStepChanged smsStepChanged = OnSMSTransStepChanged;
            if (smsStepChanged != null)
            {
                smsStepChanged(sender, e);
            }
            if (e.Cancel)
            {
                if (loadTask != null)
                {
                    loadTask.Cancel();
                    IsCancelled = true;
                }
            }
        }
        /// <summary>
        /// Returns true unless an exception occurs or a non-transactional batch save fails. It
        /// returns false as soon as a cancel is seen inside the loops.
        /// </summary>
        private bool TransferSms()
        {
            bool success = true;
            ISmsManager sourceManager = sourceDevice.SmsManager;
            ISmsManager destManager = destDevice.SmsManager;
            ISmsThreadList destList = destDevice.SmsManager.Threads;
            // Used further down to add and remove a dummy message on iPhone destinations.
            bool isSendingLock = destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iPhone;
            bool isSourceWindowsPhone = sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.WindowsPhone;
            MobileSyncMethods syncMethods = destManager.Threads.SupportSyncMethods;
            // AutoSave means each destination thread and message is saved as soon as it is added.
            supportSmartSync = ((syncMethods & MobileSyncMethods.AutoSave) == MobileSyncMethods.AutoSave);
            bool transaction = ((syncMethods & MobileSyncMethods.Transaction) == MobileSyncMethods.Transaction);
            bool hasDeleted = false;
            IMobileTransaction trans = null;
            // The Transaction flag is only honoured when the manager also implements
            // IMobileTransaction.
            if (transaction)
            {
                trans = destManager as IMobileTransaction;
                transaction = (trans != null);
            }
            // Without a transaction, batchCount stays 1. Otherwise it comes from the transaction
            // and is passed to Commit.
            int batchCount = 1;
            if (transaction)
            {
                inTransaction = trans.BeginTransaction();
                batchCount = trans.BatchCount;
            }

            try
            {
                // The thread list must be loaded before Count and the indexer are read.
                sourceManager.Threads.Load(null, null).WaitDone();

                // Threads are visited from the last index down to the first.
                for (int i = sourceManager.Threads.Count - 1; i >= 0; i--)
                {
                    if (IsCancelled)
                    {
                        return false;
                    }
                    ISmsThread sourceThread = (ISmsThread)sourceManager.Threads[i];
                    // Messages are loaded only for threads whose items are not already in the
                    // Loaded state.
                    if (sourceThread.Items.SyncState != SyncState.Loaded)
                    {
                        curTask = sourceThread.Items.Load(null, null);
                        curTask.WaitDone();
                        curTask = null;
                    }
                    if (IsCancelled)
                    {
                        return false;
                    }

                    string[] numList = sourceThread.Numbers;
                    // A thread with no numbers, or with an empty first number, counts as a draft.
                    // For example, Numbers {""} gives isDraft true, and the destination thread
                    // gets the number list {"Draft"}.
                    bool isDraft = numList == null || numList.Length == 0 || string.IsNullOrEmpty(numList[0]);
                    string[] desNumList = isDraft ? new string[] { "Draft" } : numList;
                    ISmsThread destThread = destList.Add(sourceThread.Id, desNumList, sourceThread.Time);
                    // With AutoSave the thread is saved right away so its messages can be saved
                    // one by one. Inside a transaction the save is queued rather than awaited.
                    if ((syncMethods & MobileSyncMethods.AutoSave) == MobileSyncMethods.AutoSave)
                    {
                        curTask = destThread.Save(OnSaveSmsCompleted, null);
                        if (!inTransaction)
                        {
                            curTask.WaitDone();
                        }
                        curTask = null;
                    }

                    // 转存单条短信
                    bool isMultiple = (!isDraft && numList != null && numList.Length > 1);
                    foreach (ISmsItem item in sourceThread.Items)
                    {
                        if (IsCancelled)
                        {
                            return false;
                        }

                        // A message without its own number takes the thread's first number. If it
                        // is still empty and the destination is Android, "Draft" is used.
                        string num = item.Number;
                        if (string.IsNullOrEmpty(num))
                        {
                            num = numList == null || numList.Length == 0 ? item.Number : numList[0];
                        }
                        if (string.IsNullOrEmpty(num) && destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                        {
                            num = "Draft";
                        }
                        ISmsItem destItem = destThread.Items.Add(item.SmsType, num, item.Body);

                        SmsSendState sendState = item.SendState;
                        // Pending sends from a Windows Phone source are stored as failed sends.
                        if (isSourceWindowsPhone && sendState == SmsSendState.SendPending)
                        {
                            sendState = SmsSendState.SendFailed;
                        }
                        destItem.SendState = sendState;
                        destItem.Read = item.Read;
                        destItem.Time = item.Time;
                        destItem.Subject = item.Subject;

                        // Attachment entries are created now. Their content is uploaded before the
                        // message save inside a transaction, and after it otherwise.
                        Dictionary<IAttachment, IAttachment> dict = AddAttachments(item, destItem, inTransaction);
                        if (inTransaction)
                        {
                            if (dict != null && dict.Count > 0)
                            {
                                TransferAttachments(item, destItem, inTransaction, dict);
                            }
                        }

                        // With AutoSave, SingleSmsSaved counts each message when its save
                        // completes. Otherwise the message is counted here as soon as it is added.
                        if (supportSmartSync)
                        {
                            curTask = destItem.Save(SingleSmsSaved, null);
                            if (!inTransaction)
                            {
                                if (!curTask.WaitDone()
                                    && !hasDeleted)
                                {
                                    try
                                    {
                                        if (item.SmsType == SmsType.Inbox)
                                        {
                                            hasDeleted = true;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Loger.WriteLine(ex.ToString());
                                    }
                                }
                            }
                            curTask = null;
                        }
                        else
                        {
                            transferedCount++;
                            backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");
                            // Each counted message reports a progress step of 1.
                            ProgressChangedEventArgs evmedia = new ProgressChangedEventArgs(0, 1);
                            OnProgress(evmedia);
                        }
                        if (!inTransaction)
                        {
                            if (dict != null && dict.Count > 0)
                            {
                                TransferAttachments(item, destItem, inTransaction, dict);
                            }
                        }
                    }
                    // The dummy is added, saved, deleted and saved again, so the thread ends up
                    // without it. This only happens for iPhone destinations that are not on a
                    // libimobiledevice connection and whose thread changed.
                    if (isSendingLock
                        && destDevice.Connection.Mode != DeviceConnectionMode.libimobiledevice
                        && destThread.ItemState != DataItemState.Unchanged)
                    {// ios的话需要补丁模拟发送一条消息，否则同步失败
                        string num = numList != null && numList.Length > 0 ? numList[0] : string.Empty;
                        ISmsItem dummyItem = destThread.Items.Add(SmsType.Unknown, num, "Dummy Message");
                        curTask = dummyItem.Save(null, null);
                        if (!inTransaction)
                        {
                            curTask.WaitDone();
                        }
                        curTask = null;
                        dummyItem.Delete();
                        curTask = dummyItem.Save(null, null);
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

                // Runs only when Batch is set and AutoSave is not. With Batch|AutoSave the masked
                // value equals both flags, so the per-message saves above are used instead.
                if ((syncMethods & (MobileSyncMethods.Batch | MobileSyncMethods.AutoSave)) == MobileSyncMethods.Batch)
                {
                    while (true)
                    {
                        curTask = destManager.Threads.Save(OnSaveSmsCompleted, null);
                        curTask.StepChanged += new IAsyncTaskStepEventHandler(StepChangedForSmsOpreation);
                        // With no AutoSave, messages were counted as they were added; this handler
                        // then maps save progress onto the count.
                        curTask.ProgressChanged += new ProgressChangedEventHandler(curTask_ProgressChanged);
                        if (!inTransaction)
                        {
                            // The batch result decides success only outside a transaction. Inside
                            // one, the commit in the finally block carries the work.
                            success = curTask.WaitDone();
                            curTask = null;
                        }
                        if (!retrySave)
                        {
                            break;
                        }
                        retrySave = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.Message);
                success = false;
            }
            finally
            {
                // A cancelled job rolls back and discards the pending thread changes. Otherwise
                // everything is committed in batchCount-sized batches and the method waits for it.
                if (inTransaction)
                {
                    if (IsCancelled)
                    {
                        trans.Rollback();
                        destDevice.SmsManager.Threads.RejectChanges();
                    }
                    else
                    {
                        curTask = trans.Commit(batchCount, OnBatchCommit, null);
                        curTask.StepChanged += new IAsyncTaskStepEventHandler(StepChangedForSmsOpreation);
                        curTask.WaitDone();
                        curTask = null;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Converts a percentage into a message count when AutoSave is off. For example, 40% of 250
        /// gives 100; with 70 already counted, progress advances by 30.
        /// </summary>
        private void OnCommitProgress(object obj, ProgressChangedEventArgs e)
        {
            if (supportSmartSync == false)
            {
                int a = e.ProgressPercentage * backupRestoreItem.TotalCount / 100;
                ProgressChangedEventArgs evmedia = new ProgressChangedEventArgs(0, a - transferedCount);
                OnProgress(evmedia);
                transferedCount = a;
                backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");

                Console.WriteLine(e.ProgressPercentage);
            }
        }

        /// <summary>
        /// Same mapping as above, applied to the batch thread-list save, and only outside a
        /// transaction. It reports the difference from the previous count and then stores the new
        /// count.
        /// </summary>
        private void curTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (inTransaction == false)
            {
                int a = e.ProgressPercentage * backupRestoreItem.TotalCount / 100;
                ProgressChangedEventArgs evmedia = new ProgressChangedEventArgs(0, a - transferedCount);
                OnProgress(evmedia);
                transferedCount = a;
                backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");

                Console.WriteLine(e.ProgressPercentage);
            }
        }

        /// <summary>
        /// Any commit result other than Finished discards the destination's pending thread changes.
        /// </summary>
        private void OnBatchCommit(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result != SyncResult.Finished)
            {
                destDevice.SmsManager.Threads.RejectChanges();
            }
        }

        /// <summary>A thread or thread list save that failed is logged; the messages are counted as each is saved.</summary>
        private void OnSaveSmsCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Failed)
            {
                Loger.WriteLine("Save SMS failed: " + e.ErrorText, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Every completed save, successful or failed, advances the counter and progress by one.
        /// Failures are also added to transferFailedCount, which OnWork subtracts.
        /// </summary>
        private void SingleSmsSaved(object sender, SyncCompletedEventArgs e)
        {
            transferedCount++;
            backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");
            if (e.Result == SyncResult.Failed)
            {
                transferFailedCount++;
            }
            ProgressChangedEventArgs evmedia = new ProgressChangedEventArgs(0, 1);
            OnProgress(evmedia);
        }

        /// <summary>
        /// 转存短信附件。
        /// </summary>
        /// <param name="destItem">短信实例</param>
        /// <param name="sourceItem">源短信实例</param>
        /// <returns>返回的是新增和源附件键值对</returns>
        private Dictionary<IAttachment, IAttachment> AddAttachments(ISmsItem sourceItem, ISmsItem destItem, bool inTransaction)
        {
            // Returns null when the message has no attachments. Callers treat null and an empty
            // map the same way.
            if (sourceItem.Attachments == null || sourceItem.Attachments.Count == 0)
            {
                return null;
            }

            Dictionary<IAttachment, IAttachment> dict = new Dictionary<IAttachment, IAttachment>();
            foreach (IAttachment attachment in sourceItem.Attachments)
            {
                try
                {
                    // SMIL layout parts are not copied.
                    if (string.Equals(attachment.MimeType, "application/smil"))
                    {
                        continue;
                    }

                    string fileName = attachment.FileName;
                    // A file name with no extension gets one from MimeTypes.ExtensionByMimeType
                    // for its MIME type, if one is found.
                    if (!string.IsNullOrEmpty(fileName)
                        && string.IsNullOrEmpty(Path.GetExtension(fileName)))
                    {
                        string ext = MimeTypes.ExtensionByMimeType(attachment.MimeType);
                        if (!string.IsNullOrEmpty(ext))
                        {
                            fileName = fileName + "." + ext;
                        }
                    }
                    // Characters not allowed in file names are replaced with spaces.
                    string desFileName = PathUtils.ReplaceFileNameInvalidChars(fileName, ' ');
                    IAttachment destAttachment;
                    // Attachments with an empty name, and vCards, are added but left out of the
                    // map. TransferAttachments therefore never uploads content for them, and the
                    // Assign below is their only copy.
                    if (string.IsNullOrEmpty(desFileName) || attachment.MediaType == MediaType.VCard)
                    {
                        destAttachment = destItem.Attachments.Add(attachment.Title, desFileName, attachment.MimeType, attachment.MediaType);
                    }
                    else
                    {
                        destAttachment = destItem.Attachments.Add(attachment.Title, desFileName, attachment.MimeType, attachment.MediaType);
                        dict.Add(attachment, destAttachment);
                    }

                    //因为目标的附件也可能有小图片，需要调用Assign
                    IMobileAssignable ma = destAttachment as IMobileAssignable;
                    if (ma != null)
                    {
                        ma.Assign(attachment);
                    }
                }
                catch (Exception ex)
                {
                    Loger.WriteLine(ex.ToString());
                }
            }
            return dict;
        }

        /// <summary>
        /// Uploads each mapped attachment. A destination attachment whose upload fails is removed
        /// from the destination message.
        /// </summary>
        protected void TransferAttachments(ISmsItem sourceItem, ISmsItem destItem, bool inTransaction, Dictionary<IAttachment, IAttachment> attachments)
        {
            if (attachments != null)
            {
                foreach (KeyValuePair<IAttachment, IAttachment> item in attachments)
                {
                    IAttachment sourceAttachment = item.Key;
                    IAttachment destAttachment = item.Value;
                    if (!TransferAttachment(sourceAttachment, destAttachment, inTransaction))
                    {
                        destItem.Attachments.Remove(destAttachment);
                    }
                }
            }
        }

        protected bool TransferAttachment(IFileMedia sourceMedia, IFileMedia destMedia, bool inTransaction)
        {
            // A restore needs the destination online and a backup needs the source online.
            // Otherwise nothing is uploaded and the attachment counts as failed.
            if ((!destDevice.Connection.IsOnline && backupRestoreItem.CurTransferType == TransferType.Restore)
                || (!sourceDevice.Connection.IsOnline && backupRestoreItem.CurTransferType == TransferType.Backup))
            {
                return false;
            }
            Stream sourceStream = null;
            try
            {
                IMobileAssignable ma = destMedia as IMobileAssignable;
                if (ma != null)
                {
                    ma.Assign(sourceMedia);
                }

                bool success = false;
                if (IsCancelled)
                {
                    return false;
                }

                // The source media is wrapped as the data provider that Put reads from.
                DeviceFileProvider dataPro = new DeviceFileProvider(sourceMedia, false);

                curTask = destMedia.Put(dataPro, OnUploadCompleted, sourceStream);
                // Inside a transaction, success only means Put returned a task. Outside one, it is
                // the result of waiting for the upload.
                success = curTask != null;
                if (!inTransaction)
                {
                    success = curTask.WaitDone();
                }
                return success;

            }
            catch (Exception ex)
            {
                Loger.Write("TransferAttachment Error: ", ex);
            }
            return false;
        }

        /// <summary>
        /// Completion callback for Put. If the user state carries a stream, that stream is closed
        /// here.
        /// </summary>
        private void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            Stream readStream = e.UserState as Stream;
            if (readStream != null)
            {
                readStream.Close();
            }
        }
    }
}
