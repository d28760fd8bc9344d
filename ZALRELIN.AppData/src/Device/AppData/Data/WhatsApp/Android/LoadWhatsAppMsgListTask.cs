namespace ZALRELIN.Device.AppData.Data.WhatsApp.Android
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;
    using ZALRELIN.Device.Base;
    using ZALRELIN.Device.SocialApp;

    /// <summary>
    /// Define Load WAB MsgList
    /// </summary>
    internal class LoadWhatsAppMsgListTask : AsyncTask
    {
        /// <summary>
        /// The thread whose messages are loaded; its Items list and LoadTask are shared with other
        /// tasks.
        /// </summary>
        private WhatsAppThread thread;
        /// <summary>
        /// Written by the background loader and read by the progress loop in LoadMsgList.
        /// </summary>
        private int msgIndex;

        private SyncCompletedHandler allCompleted;

        public LoadWhatsAppMsgListTask(WhatsAppThread owner, SyncCompletedHandler completed, object userState, SyncCompletedHandler allCompleted)
            : base(completed, userState)
        {
            this.thread = owner;
            this.allCompleted = allCompleted;
        }

        protected override bool OnWork(object workUserState)
        {
            this.LoadMsgList();
            return !base.IsCancelled;
        }

        private void LoadMsgList()
        {
            //if this thread is loading , wait  -- begin
            if (this.thread.Items.SyncState == SyncState.SyncStarted && this.thread.LoadTask != null)
            {
                ((ISyncTaskEvents)this.thread.LoadTask).ProgressChanged += LoadTask_ProgressChanged;

                // A second request for a thread that is already loading only relays the running
                // task's progress and waits for it to finish.
                while (this.thread.Items.SyncState == SyncState.SyncStarted && !base.IsCancelled)
                {
                    Thread.Sleep(1000);
                }

                return;
            }
            else
            {
                // Marks the thread as owned by this task so concurrent requests take the wait path
                // above.
                this.thread.Items.SyncState = SyncState.SyncStarted;
                this.thread.LoadTask = this;
            }
            //if this thread is loading , wait  -- end

            this.thread.Items.Clear();

            try
            {
                this.OnProgress(1);
                // Not disposed here when messages exist; AsyncLoadMsgData disposes it after it
                // finishes reading.
                WhatsAppDAL dal = new WhatsAppDAL(this.thread.Owner.BackupDirWithUDID, this.thread.Owner.isScanDel);
                if (!dal.Exists)
                {
                    this.thread.Items.SyncState = SyncState.SyncCompeleted;
                    return;
                }

                this.OnProgress(2);
                Dictionary<BaseWhatsappMessageRecord, int> msgBaseList = dal.GetItems(this.thread);
                this.OnProgress(3);
                int msgCount = msgBaseList.Count;
                this.msgIndex = 0;

                if (msgCount > 0)
                {
                    // Messages are built on a separate task; this method follows the progress of
                    // the first messages and then waits for the rest.
                    AsyncTask async = AsyncTask.NewTask("AsyncLoadMsgData", this.AsyncLoadMsgData, msgBaseList, dal, null, null);
                    async.Start();
                    // Progress only follows the first 50 messages at most; 90 / warnCount is
                    // integer division, so 50 messages give steps of 1.
                    int warnCount = msgCount >= 50 ? 50 : msgCount;
                    int warnPer = 0;
                    while (msgIndex < warnCount && !base.IsCancelled)
                    {
                        if (warnPer < (msgIndex * 2))
                        {
                            ++warnPer;
                        }
                        else
                        {
                            warnPer = ((90 / warnCount) * msgIndex);
                        }

                        this.OnProgress(warnPer);
                    }

                    async.WaitDone();
                }
                else if (this.allCompleted != null)
                {
                    this.allCompleted(null, new SyncCompletedEventArgs(null, SyncResult.Success, 0, string.Empty));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.StackTrace, "LoadMsgList");
            }

            // The background loader has finished adding items when the state is set here.
            this.thread.Items.SyncState = base.IsCancelled ? SyncState.SyncCanceled : SyncState.SyncCompeleted;
            this.thread.LoadTask = null;
        }

        private bool AsyncLoadMsgData(AsyncTask task, Dictionary<BaseWhatsappMessageRecord, int> msgBaseList, WhatsAppDAL dal)
        {
            this.msgIndex = 0;
            foreach (KeyValuePair<BaseWhatsappMessageRecord, int> pair in msgBaseList)
            {
                this.msgIndex++;

                if (base.IsCancelled)
                {
                    break;
                }

                // A null attachmentList on the owner stops loading for the whole thread.
                if (this.thread.Owner.attachmentList == null)
                {
                    break;
                }

                WhatsAppMsgItem msgItem = new WhatsAppMsgItem(this.thread, pair.Key);
                // A nonzero value marks a message that has an attachment to resolve.
                if (pair.Value != 0)
                {
                    string caption = string.Empty;
                    WhatsAppAttachment attachment = this.GetAttachment(msgItem.Id, (int)msgItem.MsgType, dal, ref caption);
                    if (attachment != null)
                    {
                        msgItem.Attachments.Add(attachment);
                        // The caption is appended to the body so a caption-only message still
                        // passes the filter below.
                        msgItem.Body += caption;
                    }
                }

                // Messages with no text and no attachment are dropped, except call records.
                if (!string.IsNullOrEmpty(msgItem.Body) || msgItem.Attachments.Count != 0 || msgItem.MsgType == MsgType.CallRecord)
                {
                    this.thread.Items.Add(msgItem);
                }
            }

            this.msgIndex = msgBaseList.Count;

            // Disposes the DAL created in LoadMsgList once every message has been read.
            dal.Dispose();

            if (this.allCompleted != null)
            {
                this.allCompleted(null, new SyncCompletedEventArgs(null, SyncResult.Success, 0, string.Empty));
            }

            return true;
        }

        private WhatsAppAttachment GetAttachment(int id, int attachType, WhatsAppDAL dal, ref string caption)
        {
            // Looks in the combined attachment lists first, then in the list for the message's own
            // kind, then in the database.
            Dictionary<int, WhatsAppAttachmentList>.ValueCollection dicValues = this.thread.Owner.Attachments.GetAttachmentList();
            WhatsAppAttachment attachKey = GetAttachment(dicValues, id);
            if (!base.IsCancelled && attachKey == null)
            {
                switch (attachType)
                {
                    case (int)AttachmentKind.Photo:
                        dicValues = this.thread.Owner.PhotoAttachments.GetAttachmentList();
                        break;
                    case (int)AttachmentKind.Audio:
                        dicValues = this.thread.Owner.AudioAttachments.GetAttachmentList();
                        break;
                    case (int)AttachmentKind.Video:
                        dicValues = this.thread.Owner.VideoAttachments.GetAttachmentList();
                        break;
                    // Every type other than photo, audio or video is looked up in the others list.
                    default:
                        dicValues = this.thread.Owner.OthersAttachments.GetAttachmentList();
                        break;
                }

                attachKey = GetAttachment(dicValues, id);
            }

            if (base.IsCancelled)
            {
                return null;
            }

            if (attachKey != null)
            {
                caption = attachKey.Caption;
                return attachKey;
            }

            // Attachments read from the database are added to the owner's shared list so later
            // lookups find them in memory.
            BaseWhatsappMsgAttachmentRecord record = dal.GetAttachmentById(id, ref caption);
            if (record != null && this.thread.Owner.attachmentList != null)
            {
                attachKey = new WhatsAppAttachment(this.thread.Id, record);
                this.thread.Owner.attachmentList.Add(attachKey);
                return attachKey;
            }

            return null;
        }

        /// <summary>
        /// Linear scan over every loaded list; returns null as soon as the task is cancelled.
        /// </summary>
        private WhatsAppAttachment GetAttachment(Dictionary<int, WhatsAppAttachmentList>.ValueCollection dicValues, int id)
        {
            foreach (WhatsAppAttachmentList listItem in dicValues)
            {
                foreach (WhatsAppAttachment attachment in listItem)
                {
                    if (base.IsCancelled)
                    {
                        return null;
                    }

                    if (attachment.Id == id)
                    {
                        return attachment;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Load Thread Task ProgressChanged
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">ProgressChangedEventArgs</param>
        private void LoadTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.OnProgress(e.ProgressPercentage);
        }
    }
}
