namespace ZALRELIN.Device.AppData.Data.WhatsApp.Android
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using ZALRELIN.Device.Base;

    /// <summary>
    /// One attachment row together with the chat id it belongs to and its caption.
    /// </summary>
    internal class AndroidMsgAttchmentRecord
    {
        public BaseWhatsappMsgAttachmentRecord record;
        public string chatid;
        public string caption;
    }

    internal class LoadAttachmentPageListTask : AsyncTask
    {
        private WhatsAppAttachmentPageList owner;
        private int pageId;
        /// <summary>
        /// Caches chat-id-to-thread-id lookups for this page so the thread list is scanned once per
        /// chat.
        /// </summary>
        private Dictionary<string, int> threadIdDic;

        public LoadAttachmentPageListTask(WhatsAppAttachmentPageList owner, int pageId, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = owner;
            this.pageId = pageId;
            this.threadIdDic = new Dictionary<string, int>();
        }

        protected override bool OnWork(object workUserState)
        {
            // A page that is already loaded is not read again.
            if (this.owner.IsPageLoaded(this.pageId))
            {
                return true;
            }

            this.LoadData();
            return base.OnWork(workUserState);
        }

        private void LoadData()
        {
            try
            {
                using (WhatsAppDAL dal = new WhatsAppDAL(this.owner.Manager.BackupDirWithUDID, this.owner.Manager.isScanDel))
                {
                    if (!dal.Exists)
                    {
                        return;
                    }

                    WhatsAppAttachmentList dataList = new WhatsAppAttachmentList(this.owner.Manager);
                    // Page ids start at 1: page 3 with 20 per page reads rows 40 to 59.
                    List<AndroidMsgAttchmentRecord> infoList = dal.GetKindAttachmentRangeList(this.owner.Kind, (this.pageId - 1) * this.owner.PerPageCount, this.owner.PerPageCount);
                    foreach (AndroidMsgAttchmentRecord info in infoList)
                    {
                        WhatsAppAttachment attachment = this.FindItem(info.record.id);
                        if (attachment == null)
                        {
                            int msgThreadId = this.FindThreadId(info.chatid);
                            // -88 means no loaded thread matches the chat; such attachments are
                            // left off the page.
                            if (msgThreadId != -88)
                            {
                                attachment = new WhatsAppAttachment(msgThreadId, info.record);
                            }
                        }

                        if (attachment != null)
                        {
                            // Sender and caption are set even on attachments reused from the
                            // manager's shared list.
                            attachment.Sender = dal.GetMember(info.chatid);
                            attachment.Caption = info.caption;
                            dataList.Add(attachment);
                        }
                    }

                    this.owner.Add(this.pageId, dataList);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.StackTrace, "LoadRangeAttachList");
            }
        }

        private int FindThreadId(string remotejid)
        {
            if (this.threadIdDic.ContainsKey(remotejid))
            {
                return this.threadIdDic[remotejid];
            }

            // Matches on the thread record's contact id; only WhatsAppThread entries are compared.
            foreach (IMsgThread threadItem in ((IMsgResManager)this.owner.Manager).Threads)
            {
                WhatsAppThread waThread = threadItem as WhatsAppThread;
                if (waThread != null && waThread.Record.contactwhatsappid == remotejid)
                {
                    this.threadIdDic.Add(remotejid, waThread.Id);
                    return waThread.Id;
                }
            }

            // Sentinel checked by LoadData; misses are not cached, so each miss rescans the
            // threads.
            return -88;
        }

        private WhatsAppAttachment FindItem(int attachId)
        {
            WhatsAppAttachment attachment = null;
            try
            {
                // Reads the count once; errors during the scan are logged and give null.
                int count = this.owner.Manager.attachmentList.Count;
                for (int i = 0; i < count; i++)
                {
                    WhatsAppAttachment item = this.owner.Manager.attachmentList[i];
                    if (item.Id == attachId)
                    {
                        attachment = item;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "FindItem_Android");
            }

            return attachment;
        }
    }
}
