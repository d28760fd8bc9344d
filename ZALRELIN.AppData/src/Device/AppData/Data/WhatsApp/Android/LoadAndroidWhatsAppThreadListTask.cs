namespace ZALRELIN.Device.AppData.Data.WhatsApp.Android
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using ZALRELIN.Device.Base;
    using ZALRELIN.Device.SocialApp;

    /// <summary>
    /// Define Load android WAB LoadThread Task
    /// </summary>
    internal class LoadAndroidWhatsAppThreadListTask : AsyncTask
    {
        private WhatsAppManager manager;

        /// <summary>
        ///  A list of LoadThreadData.
        /// </summary>
        private WhatsAppThreadList threadList;

        private MobileResLoadWay loadWay;

        private bool loadFailed;

        public LoadAndroidWhatsAppThreadListTask(WhatsAppThreadList threads, WhatsAppManager manager, SyncCompletedHandler completed, object userState)
            : this(threads, manager, MobileResLoadWay.Normal, completed, userState)
        {
        }

        public LoadAndroidWhatsAppThreadListTask(WhatsAppThreadList threads, WhatsAppManager manager, MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.manager = manager;
            this.threadList = threads;
            this.loadWay = loadWay;
        }

        protected override bool OnWork(object workUserState)
        {
            this.LoadData();
            return !this.loadFailed && !base.IsCancelled;
        }

        public override void Cancel()
        {
            try
            {
                base.Cancel();
            }
            catch
            {
                // NoHandle
            }
        }

        private void LoadData()
        {
            int index = 1;
            this.OnProgress(index);
            ++index;
            this.manager.MsgCount = 0;
            this.manager.ListClear();
            // Callers watching the thread list see it as loading from here until a final state is
            // set.
            this.threadList.SyncState = SyncState.SyncStarted;
            this.OnProgress(index);
            ++index;

            // With deleted-message scanning on, the recovery database is built first; threads are
            // then loaded below.
            if (this.manager.isScanDel)
            {
                ZALRELIN.Common.Loger.WriteLine("Load deleted whatsapp msg================", ZALRELIN.Common.LogLevel.Fatal);
                bool result = this.CreateDeletedDB();
                // Progress jumps to 30 once the scan is done, whatever the scan result.
                index = 30;
                if (!result)
                {
                    ZALRELIN.Common.Loger.WriteLine("CreateDeletedDB whatsapp failed:", ZALRELIN.Common.LogLevel.Fatal);
                    // On failure the load ends as not completed and the task reports failure.
                    this.loadFailed = true;
                    this.threadList.SyncState = SyncState.SyncCanceled;
                    return;
                }

                ZALRELIN.Common.Loger.WriteLine("Scan deleted whatsapp end", ZALRELIN.Common.LogLevel.Fatal);
            }

            {
                ZALRELIN.Common.Loger.WriteLine("Load normal whatsapp msg================", ZALRELIN.Common.LogLevel.Fatal);
                using (WhatsAppDAL dal = new WhatsAppDAL(this.manager.BackupDirWithUDID, this.manager.isScanDel))
                {
                    // A backup without the database counts as a completed, empty load rather than
                    // an error.
                    if (!dal.Exists)
                    {
                        this.threadList.SyncState = SyncState.SyncCompeleted;
                        return;
                    }

                    try
                    {
                        this.OnProgress(index);
                        ++index;
                        Trace.WriteLine("<dal> begin LoadContacts");
                        dal.LoadContacts();
                        this.OnProgress(index);
                        ++index;
                        // By this point index is 6 (32 after a deleted-message scan), so the
                        // per-thread progress below runs from there up to 90.
                        List<BaseWhatsappMsgThreadRecord> records = dal.GetThreads();
                        this.OnProgress(index);
                        ++index;
                        int msgCount = records.Count;
                        int loadIdx = 0;

                        // The loop body never runs on an empty list, so msgCount is never zero in
                        // the division below.
                        foreach (BaseWhatsappMsgThreadRecord threadRecord in records)
                        {
                            ++loadIdx;
                            if (base.IsCancelled)
                            {
                                break;
                            }

                            try
                            {
                                // One bad record is logged and skipped so the remaining threads
                                // still load.
                                WhatsAppThread thread = new WhatsAppThread(this.manager, threadRecord);
                                // The item count is set from the record's count before any message
                                // is loaded, so lists can show totals up front.
                                thread.Items.Count = threadRecord.msgcount;
                                this.manager.MsgCount += threadRecord.msgcount;
                                this.threadList.Add(thread);
                                // Spreads the remaining 84 points over the threads: with 10
                                // threads, the 5th reports 6 + 5*84/10 = 48 and the last reports
                                // 90.
                                this.OnProgress(index + (((loadIdx * (90 - index)) / msgCount)));
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine(ex.Message, "Load Android WAB Error");
                                Trace.WriteLine(ex.StackTrace);
                            }
                        }

                        // Starred and attachment totals are only read when at least one thread
                        // loaded and the user did not cancel.
                        if (!base.IsCancelled && this.threadList.Count > 0)
                        {
                            this.OnProgress(91);

                            this.manager.StarredMsgList.Count = dal.GetStarredMsgCount();

                            this.OnProgress(95);
                            this.manager.Attachments.Count = dal.GetAttachmentTotalCountByKind(AttachmentKind.All);
                            this.OnProgress(96);
                            this.manager.PhotoAttachments.Count = dal.GetAttachmentTotalCountByKind(AttachmentKind.Photo);
                            this.OnProgress(97);
                            this.manager.AudioAttachments.Count = dal.GetAttachmentTotalCountByKind(AttachmentKind.Audio);
                            this.OnProgress(98);
                            this.manager.VideoAttachments.Count = dal.GetAttachmentTotalCountByKind(AttachmentKind.Video);
                            this.OnProgress(99);
                            this.manager.OthersAttachments.Count = dal.GetAttachmentTotalCountByKind(AttachmentKind.Others);
                        }

                        // An exception in the block ends the load as not completed.
                        this.threadList.SyncState = base.IsCancelled ? SyncState.SyncCanceled : SyncState.SyncCompeleted;
                    }
                    catch (Exception loadError)
                    {
                        Trace.WriteLine(loadError.Message, "LoadAndroidWAB");
                        Trace.WriteLine(loadError.StackTrace);
                        this.loadFailed = true;
                        this.threadList.SyncState = SyncState.SyncCanceled;
                    }
                }
            }
        }

        private bool CreateDeletedDB()
        {
            ZALRELIN.Common.Loger.WriteLine("Scan delete whatsapp dir is: " + this.manager.BackupDirWithUDID, ZALRELIN.Common.LogLevel.Fatal);
            string waDir = Path.Combine(this.manager.BackupDirWithUDID, "Databases");
            string srcFile = Path.Combine(waDir, "msgstore.db");
            // Recovery reads msgstore.db under the Databases folder and writes its output into
            // that same folder.
            ScanWhatsappDeletedTask task = new ScanWhatsappDeletedTask(srcFile, waDir, null, null);
            return this.ExecuteTask(task);
        }
    }
}
