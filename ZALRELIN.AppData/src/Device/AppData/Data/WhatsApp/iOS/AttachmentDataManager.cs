/*
 * Loads WhatsApp data from an iOS backup through WhatsAppDAL as background AsyncTask work: one
 * chat's messages with their attachments, the starred messages, one page of attachments of a given
 * kind, and search results grouped by chat. For each task, OnWork runs its load routine. The chat
 * loader splits its work in two: the calling task reports progress while a second task builds
 * WhatsAppMsgItem objects into thread.Items, and the two share msgIndex and a volatile loadDone
 * flag. Attachments are looked up in the owner's cached lists first and then in the database, and
 * database hits are added to the owner's attachmentList, which the page loader searches so it can
 * reuse objects. A SyncState of Syncing on a shared list makes a second loader wait instead of
 * loading again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using ZALRELIN.Common.Data;
using System.Data.SQLite;
using Newtonsoft.Json;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.WhatsApp.iOS
{
    /// <summary>
    /// Fills thread.Items with one chat's messages and calls allCompleted when item building ends,
    /// either normally or after a cancel break.
    /// </summary>
    internal class LoadiOSWhatsAppMsgListTask : AsyncTask
    {
        private WhatsAppThread thread;
        /// <summary>
        /// Count of records the item-building task has reached; LoadMsgList reads it from another
        /// thread to drive progress.
        /// </summary>
        private int msgIndex;
        /// <summary>
        /// Set only in AsyncLoadMsgData's finally block; volatile so the polling loops in
        /// LoadMsgList see the write.
        /// </summary>
        private volatile bool loadDone;
        /// <summary>
        /// Called with Success when the message set is empty or item building finishes; not called
        /// when an exception is caught or the database is absent.
        /// </summary>
        private SyncCompletedHandler allCompleted;
        public LoadiOSWhatsAppMsgListTask(WhatsAppThread thread, SyncCompletedHandler completed,
            Object userState, SyncCompletedHandler allCompleted)
            : base(completed, userState)
        {
            this.thread = thread;
            this.allCompleted = allCompleted;
        }

        /// <summary>
        /// Returns false when cancelled, so a cancelled load is reported as not done.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            LoadMsgList();
            return !IsCancelled;
        }

        private void LoadMsgList()
        {
            // Another load of this thread is running: this task loads nothing itself. It forwards
            // the other task's progress and polls once a second until that load leaves Syncing or
            // this task is cancelled.
            if (thread.Items.SyncState == SyncState.Syncing
                && thread.LoadTask != null)
            {
                ((ISyncTaskEvents)thread.LoadTask).ProgressChanged += LoadTask_ProgressChanged;
                while (thread.Items.SyncState == SyncState.Syncing && !IsCancelled)
                    System.Threading.Thread.Sleep(1000);
                return;
            }

            // Syncing and LoadTask are set before Clear, so a concurrent caller takes the waiting
            // branch above instead of clearing the list again.
            thread.Items.SyncState = SyncState.Syncing;
            thread.LoadTask = this;
            thread.Items.Clear();
            try
            {
                WhatsAppDAL dal = new WhatsAppDAL(thread.Owner.BackupDirWithUDID, thread.Owner.IsWABusiness);
                if (dal.Exists)
                {
                    // Fixed steps 2 and 3 bracket the message query, before any per-message
                    // progress exists.
                    OnProgress(2);
                    Dictionary<BaseWhatsappMessageRecord, int> msgBaseList = dal.GetItems(thread);
                    OnProgress(3);
                    int msgCount = msgBaseList.Count;
                    msgIndex = 0;

                    // No messages: allCompleted fires here, and the state still ends as
                    // SyncCompleted below.
                    if (msgCount <= 0)
                    {
                        if (allCompleted != null)
                        {
                            allCompleted(null, new SyncCompletedEventArgs(null, SyncResult.Success, 0, String.Empty));
                        }
                    }
                    else
                    {
                        loadDone = false;
                        // Items are built on a second task so this loop can report progress at the
                        // same time; the DAL is handed over and closed by that task.
                        AsyncTask.NewTask<Dictionary<BaseWhatsappMessageRecord, int>, WhatsAppDAL>(
                            "AsyncLoadMsgData", AsyncLoadMsgData, msgBaseList, dal, null, null).Start();

                        int percent = 0;
                        // Progress follows at most the first 50 messages. With 10 messages
                        // maxPercent is 10, so percent climbs by one toward msgIndex * 2, or jumps
                        // to 90 / 10 * msgIndex = 9 * msgIndex. The loop ends once msgIndex
                        // reaches maxPercent, or on cancel, or when the other task ends.
                        int maxPercent = msgCount < 50 ? msgCount : 50;
                        while (msgIndex < maxPercent && !IsCancelled && !loadDone)
                        {
                            if (percent < msgIndex * 2)
                            {
                                percent++;
                            }
                            else
                            {
                                // Integer division: with 50 or more messages maxPercent is 50 and
                                // 90 / 50 is 1, so the jump value equals msgIndex.
                                percent = 90 / maxPercent * msgIndex;
                            }
                            OnProgress(percent);
                        }
                        // Waits even after a cancel, so SyncState is set only once the other task
                        // has stopped touching thread.Items.
                        while (!loadDone)
                            System.Threading.Thread.Sleep(1000);
                    }

                    // The other task has finished adding items when the state is set here.
                    thread.Items.SyncState = IsCancelled ? SyncState.Canceled : SyncState.SyncCompleted;
                }
            }
            catch (Exception ex)
            {
                // Logs only the stack trace and marks the list Canceled; allCompleted is not
                // called on this path.
                Trace.WriteLine(ex.StackTrace, "LoadiOSWAB");
                thread.Items.SyncState = SyncState.Canceled;
            }
            thread.LoadTask = null;
        }

        /// <summary>
        /// Builds one WhatsAppMsgItem per record in dictionary order. A nonzero value sends the
        /// message through attachment lookup, and each found attachment's caption is appended to
        /// Body. msgIndex is incremented before the cancel check, so it counts the record in hand.
        /// </summary>
        private bool AsyncLoadMsgData(AsyncTask task, Dictionary<BaseWhatsappMessageRecord, int> msgBaseList, WhatsAppDAL dal)
        {
            try
            {
                msgIndex = 0;
                foreach (KeyValuePair<BaseWhatsappMessageRecord, int> msgRecord in msgBaseList)
                {
                    msgIndex++;
                    if (IsCancelled) break;
                    WhatsAppMsgItem msg = new WhatsAppMsgItem(thread, msgRecord.Key);
                    if (msgRecord.Value != 0)
                    {
                        List<int> attachmentIds = dal.GetAttachmentIdList(msg);
                        foreach (int attachId in attachmentIds)
                        {
                            if (IsCancelled) break;
                            string caption = string.Empty;
                            WhatsAppAttachment attachment = GetAttachment(attachId, msgRecord.Key.msgType, dal, ref caption);
                            if (attachment != null)
                            {
                                msg.Attachments.Add(attachment);
                                msg.Body += caption;
                            }
                            else
                            {
                                Trace.WriteLine("find ios attach is null: " + attachId);
                            }
                        }
                    }
                    thread.Items.Add(msg);
                }

                // Closes the DAL that LoadMsgList handed over, after its last use.
                dal.Dispose();

                if (allCompleted != null)
                {
                    allCompleted(null, new SyncCompletedEventArgs(null, SyncResult.Success, 0, String.Empty));
                }
                return true;
            }
            finally
            {
                // In finally so the waits in LoadMsgList end even when this method throws.
                loadDone = true;
            }
        }

        /// <summary>
        /// Searches owner.Attachments, then the list matching msgType (Photo, Audio, Video,
        /// otherwise Others), then the database. A cache hit takes its caption from the attachment,
        /// and a database hit has it filled through ref and is added to owner.attachmentList so
        /// later lookups find it. Returns null when cancelled or not found.
        /// </summary>
        private WhatsAppAttachment GetAttachment(int id, MsgType msgType, WhatsAppDAL dal, ref string caption)
        {
            Dictionary<int, WhatsAppAttachmentList>.ValueCollection dicValues = thread.Owner.Attachments.GetAttachmentList();
            WhatsAppAttachment attachment = GetAttachment(dicValues, id);

            if (!IsCancelled && attachment == null)
            {
                switch (msgType)
                {
                    case MsgType.Photo:
                        dicValues = thread.Owner.PhotoAttachments.GetAttachmentList();
                        break;
                    case MsgType.Audio:
                        dicValues = thread.Owner.AudioAttachments.GetAttachmentList();
                        break;
                    case MsgType.Video:
                        dicValues = thread.Owner.VideoAttachments.GetAttachmentList();
                        break;
                    default:
                        dicValues = thread.Owner.OthersAttachments.GetAttachmentList();
                        break;
                };

                attachment = GetAttachment(dicValues, id);
            }

            // A cancel during either search returns null, which the caller logs as a missing
            // attachment.
            if (IsCancelled) return null;
            if (attachment != null)
            {
                caption = attachment.Caption;
                return attachment;
            }

            // Reached only when neither cached list holds the id.
            BaseWhatsappMsgAttachmentRecord record = dal.GetAttachmentByAttachId(id, ref caption);
            if (record != null)
            {
                WhatsAppAttachment attach = new WhatsAppAttachment(thread.Id, record);
                thread.Owner.attachmentList.Add(attach);
                return attach;
            }

            return null;
        }

        /// <summary>
        /// Linear scan over every list; returns the first attachment with a matching Id, or null
        /// when none matches or on cancel.
        /// </summary>
        private WhatsAppAttachment GetAttachment(Dictionary<int, WhatsAppAttachmentList>.ValueCollection dicValues, int id)
        {
            foreach (WhatsAppAttachmentList attaches in dicValues)
            {
                foreach (WhatsAppAttachment attachment in attaches)
                {
                    if (IsCancelled) return null;
                    if (attachment.Id == id)
                    {
                        return attachment;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Relays the running load task's progress as this task's own.
        /// </summary>
        void LoadTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnProgress(e.ProgressPercentage);
        }
    }

    /// <summary>
    /// Rebuilds manager.StarredMsgList from the starred messages; each dictionary value is used as
    /// the message's chat id.
    /// </summary>
    internal class LoadiOSStarredMsgListTask : AsyncTask
    {
        private WhatsAppManager manager;
        public LoadiOSStarredMsgListTask(WhatsAppManager manager, SyncCompletedHandler completed,
            Object userState)
            : base(completed, userState)
        {
            this.manager = manager;
        }

        protected override bool OnWork(object workUserState)
        {
            LoadMsgList();
            return !IsCancelled;
        }

        private void LoadMsgList()
        {
            // A load already in progress is waited on rather than repeated; this task then returns
            // without loading.
            if (manager.StarredMsgList.SyncState == SyncState.Syncing)
            {
                while (manager.StarredMsgList.SyncState == SyncState.Syncing && !IsCancelled)
                    System.Threading.Thread.Sleep(1000);
                return;
            }

            manager.StarredMsgList.SyncState = SyncState.Syncing;
            manager.StarredMsgList.Clear();
            // The using block disposes the DAL on every path, including the catch.
            using (WhatsAppDAL dal = new WhatsAppDAL(manager.BackupDirWithUDID, manager.IsWABusiness))
            {
                if (dal.Exists)
                {
                    try
                    {
                        Dictionary<BaseWhatsappMessageRecord, int> msgBaseList = dal.GetStarredMsgList();
                        int msgCount = msgBaseList.Count;
                        int msgIndex = 0;

                        foreach (KeyValuePair<BaseWhatsappMessageRecord, int> msgRecord in msgBaseList)
                        {
                            msgIndex++;
                            if (IsCancelled) break;
                            int chatId = msgRecord.Value;
                            WhatsAppMsgItem msg = new WhatsAppMsgItem(chatId, msgRecord.Key);
                            // Each non-text message fetches at most one attachment, by message id,
                            // and appends its caption to Body.
                            if (msg.MsgType != MsgType.Text)
                            {
                                string caption = string.Empty;
                                BaseWhatsappMsgAttachmentRecord record = dal.GetAttachmentByMsgId(msg.Id, ref caption);
                                if (record != null)
                                {
                                    WhatsAppAttachment attach = new WhatsAppAttachment(chatId, record);
                                    msg.Attachments.Add(attach);
                                    msg.Body += caption;
                                }
                            }

                            // For example, the 3rd of 8 messages gives 3 * 100 / 8 = 37. With zero
                            // messages the loop never runs, so the division cannot hit zero.
                            OnProgress(msgIndex * 100 / msgCount);
                            // Messages with neither body text nor an attachment are counted for
                            // progress but not listed.
                            if (!string.IsNullOrEmpty(msg.Body) || msg.Attachments.Count > 0)
                                manager.StarredMsgList.Add(msg);
                        }

                        manager.StarredMsgList.SyncState = SyncState.SyncCompleted;
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.StackTrace, "LoadiOSStarredMsg");
                        manager.StarredMsgList.SyncState = SyncState.Canceled;
                    }
                }
                else
                {
                    // No database: the list is left empty and marked complete.
                    manager.StarredMsgList.SyncState = SyncState.SyncCompleted;
                }
            }
        }
    }

    /// <summary>
    /// Loads one page of attachments of owner.Kind and stores it in owner under pageId.
    /// </summary>
    internal class LoadiOSAttachmentPageListTask : AsyncTask
    {
        private WhatsAppAttachmentPageList owner;
        private int pageId;
        public LoadiOSAttachmentPageListTask(WhatsAppAttachmentPageList owner, int pageId, SyncCompletedHandler completed,
            Object userState)
            : base(completed, userState)
        {
            this.owner = owner;
            this.pageId = pageId;
        }

        protected override bool OnWork(object workUserState)
        {
            // A page that is already loaded returns success without a query.
            if (owner.IsPageLoaded(pageId))
                return true;
            LoadData();
            return base.OnWork(workUserState);
        }

        private void LoadData()
        {
            try
            {
                using (WhatsAppDAL dal = new WhatsAppDAL(owner.Manager.BackupDirWithUDID, owner.Manager.IsWABusiness))
                {
                    if (!dal.Exists) return;
                    WhatsAppAttachmentList itemList = new WhatsAppAttachmentList(owner.Manager);
                    // pageId is 1-based: page 3 with 20 per page starts at row 40.
                    int startIndex = (pageId - 1) * owner.PerPageCount;
                    IList<iOSMsgAttchmentRecord> attachments =
                        dal.GetKindAttachmentsRangeList(owner.Kind, startIndex, owner.PerPageCount);
                    foreach (iOSMsgAttchmentRecord attachRes in attachments)
                    {
                        // Reuses an attachment object already in the manager's attachmentList, so
                        // one id maps to one object; its Sender and Caption are overwritten below.
                        WhatsAppAttachment item = FindItem(attachRes.record.id);
                        if (item == null)
                        {
                            item = new WhatsAppAttachment(attachRes.chatid, attachRes.record);
                        }

                        // Senders are looked up only for kinds other than Photo and Video.
                        if (owner.Kind != AttachmentKind.Photo && owner.Kind != AttachmentKind.Video)
                        {
                            item.Sender = dal.GetSender(item.MsgId, owner.Manager.CurrentAccount);
                        }
                        item.Caption = attachRes.caption;
                        itemList.Add(item);
                    }

                    // The page is stored only after every row is processed; an exception leaves
                    // nothing stored for this page.
                    owner.Add(pageId, itemList);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.StackTrace, "LoadRangeAttachList");
            }
        }
        
        /// <summary>
        /// Linear search of the manager's attachmentList by id, using the count taken at the start.
        /// Any exception is logged and null is returned, so the caller builds a new item.
        /// </summary>
        private WhatsAppAttachment FindItem(int attachId)
        {
            WhatsAppAttachment findItem = null;
            try
            {
                int count = owner.Manager.attachmentList.Count;
                for (int i = 0; i < count; i++)
                {
                    WhatsAppAttachment item = owner.Manager.attachmentList[i];
                    if (item.Id == attachId)
                    {
                        findItem = item;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.StackTrace, "FindItem: " + ex.Message);
            }

            return findItem;
        }
    }

    /// <summary>
    /// Runs a text search and groups the matching messages by chat id in manager.SearchMsgDic.
    /// </summary>
    internal class LoadiOSWhatsAppMsgSearchListTask : AsyncTask
    {
        private WhatsAppManager manager;
        private string searchContent;

        private int msgIndex;
        public LoadiOSWhatsAppMsgSearchListTask(WhatsAppManager manager, string searchContent, SyncCompletedHandler completed,
            Object userState)
            : base(completed, userState)
        {
            this.manager = manager;
            this.searchContent = searchContent;
        }

        protected override bool OnWork(object workUserState)
        {
            LoadSearchMsgList();
            return !IsCancelled;
        }

        private void LoadSearchMsgList()
        {
            try
            {
                WhatsAppDAL dal = new WhatsAppDAL(manager.BackupDirWithUDID, manager.IsWABusiness);
                if (!dal.Exists) return;

                OnProgress(2);
                Dictionary<BaseWhatsappMessageRecord, int> msgBaseList = dal.GetSearchItems(searchContent);
                // The dictionary is created on first use and cleared otherwise, after the query
                // returns, so it holds only this search's results.
                if (manager.SearchMsgDic == null)
                    manager.SearchMsgDic = new Dictionary<int, List<WhatsAppMsgItem>>();
                else
                    manager.SearchMsgDic.Clear();

                foreach (KeyValuePair<BaseWhatsappMessageRecord, int> msgRecord in msgBaseList)
                {
                    msgIndex++;
                    if (IsCancelled) break;
                    WhatsAppMsgItem msg = new WhatsAppMsgItem(msgRecord.Value, msgRecord.Key);
                    // Location messages are kept even with an empty body and no attachments.
                    if (!string.IsNullOrEmpty(msg.Body) || msg.Attachments.Count > 0 || msg.MsgType == MsgType.Location)
                    {
                        List<WhatsAppMsgItem> searchMsgList;
                        // Appends to the chat's existing list or starts a new one holding this
                        // message.
                        if (manager.SearchMsgDic.ContainsKey(msgRecord.Value))
                        {
                            manager.SearchMsgDic.TryGetValue(msgRecord.Value, out searchMsgList);
                            searchMsgList.Add(msg);
                        }
                        else
                        {
                            searchMsgList = new List<WhatsAppMsgItem>() { msg };
                            manager.SearchMsgDic.Add(msgRecord.Value, searchMsgList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception, results added before the failure stay in SearchMsgDic.
                System.Diagnostics.Trace.WriteLine(ex.StackTrace, "LoadiOSSearchMsgList");
            }
        }

    }

    /// <summary>
    /// One row from an attachment range query: the attachment record, its chat id and its caption.
    /// </summary>
    class iOSMsgAttchmentRecord
    {
        public BaseWhatsappMsgAttachmentRecord record;
        public int chatid;
        public string caption;
    }
}
