namespace ZALRELIN.Device.AppData.Data.WhatsApp.Android
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using ZALRELIN.Device.Base;
    using ZALRELIN.Device.SocialApp;

    /// <summary>
    /// Define Load WAB MsgList
    /// </summary>
    internal class LoadStarredMsgListTask : AsyncTask
    {
        private WhatsAppManager manager;

        public LoadStarredMsgListTask(WhatsAppManager manager, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.manager = manager;
        }

        protected override bool OnWork(object workUserState)
        {
            this.LoadStarredMsgList();
            return !base.IsCancelled;
        }

        private void LoadStarredMsgList()
        {
            //if this thread is loading , wait  -- begin
            if (this.manager.StarredMsgList.SyncState == SyncState.SyncStarted)
            {
                // Wait until the running load leaves SyncStarted, or until this task is cancelled.
                while (this.manager.StarredMsgList.SyncState == SyncState.SyncStarted && !base.IsCancelled)
                {
                    Thread.Sleep(1000);
                }

                return;
            }
            else
            {
                this.manager.StarredMsgList.SyncState = SyncState.SyncStarted;
            }
            //if this thread is loading , wait  -- end

            this.manager.StarredMsgList.Clear();

            using (WhatsAppDAL dal = new WhatsAppDAL(this.manager.BackupDirWithUDID, this.manager.isScanDel))
            {
                if (dal.Exists)
                {
                    try
                    {
                        Dictionary<BaseWhatsappMessageRecord, int> msgBaseList = dal.GetStarredMsgList();
                        int msgCount = msgBaseList.Count;
                        int msgIndex = 0;
                        foreach (KeyValuePair<BaseWhatsappMessageRecord, int> record in msgBaseList)
                        {
                            msgIndex++;

                            if (base.IsCancelled)
                            {
                                break;
                            }

                            int threadId = record.Value;
                            // Here the dictionary value is the owning thread id, not an attachment
                            // marker.
                            WhatsAppMsgItem msgItem = new WhatsAppMsgItem(threadId, record.Key);
                            string caption = string.Empty;
                            BaseWhatsappMsgAttachmentRecord attachRecord = dal.GetAttachmentById(msgItem.Id, ref caption);
                            if (attachRecord != null)
                            {
                                WhatsAppAttachment attachment = new WhatsAppAttachment(threadId, attachRecord);
                                msgItem.Attachments.Add(attachment);
                                msgItem.Body += caption;
                            }

                            // Starred progress only covers 0 to 10; with 40 messages, the 20th
                            // reports 20*10/40 = 5.
                            this.OnProgress(msgIndex * 10 / msgCount);

                            if (!string.IsNullOrEmpty(msgItem.Body) || msgItem.Attachments.Count != 0)
                            {
                                this.manager.StarredMsgList.Add(msgItem);
                            }
                        }

                        // Cancelling stops the loop but still ends in SyncCompeleted, with a
                        // partial list.
                        this.manager.StarredMsgList.SyncState = SyncState.SyncCompeleted;
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message, "LoadStarredMsgList");
                        this.manager.StarredMsgList.SyncState = SyncState.SyncCanceled;
                    }
                }
                else
                {
                    this.manager.StarredMsgList.SyncState = SyncState.SyncCompeleted;
                }
            }
        }
    }
}
