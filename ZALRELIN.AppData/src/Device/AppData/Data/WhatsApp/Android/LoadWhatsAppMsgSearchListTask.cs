namespace ZALRELIN.Device.AppData.Data.WhatsApp.Android
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using ZALRELIN.Device.Base;

    /// <summary>
    /// Define Load WAB MsgSearchList
    /// </summary>
    internal class LoadWhatsAppMsgSearchListTask : AsyncTask
    {
        private WhatsAppManager manager;

        private string searchContent;

        /// <summary>
        /// Not reset between runs; it only counts visited records.
        /// </summary>
        private int msgIndex;

        public LoadWhatsAppMsgSearchListTask(WhatsAppManager manager, string searchContent, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.manager = manager;
            this.searchContent = searchContent;
        }

        protected override bool OnWork(object workUserState)
        {
            this.LoadSearchMsgList();
            return !base.IsCancelled;
        }

        private void LoadSearchMsgList()
        {
            try
            {
                WhatsAppDAL dal = new WhatsAppDAL(this.manager.BackupDirWithUDID, this.manager.isScanDel);
                if (!dal.Exists)
                {
                    return;
                }

                this.OnProgress(2);
                Dictionary<BaseWhatsappMessageRecord, int> msgBaseList = dal.GetSearchItems(this.searchContent);

                // Earlier results are cleared before the new search fills the dictionary.
                if (this.manager.SearchMsgDic == null)
                {
                    this.manager.SearchMsgDic = new Dictionary<int, List<WhatsAppMsgItem>>();
                }
                else
                {
                    this.manager.SearchMsgDic.Clear();
                }

                foreach (KeyValuePair<BaseWhatsappMessageRecord, int> pair in msgBaseList)
                {
                    this.msgIndex++;

                    if (base.IsCancelled)
                    {
                        break;
                    }

                    // The dictionary value is the thread id; results are grouped by it.
                    WhatsAppMsgItem msgItem = new WhatsAppMsgItem(pair.Value, pair.Key);
                    // Same filter as the message list: no text and no attachment is dropped unless
                    // it is a call record.
                    if (!string.IsNullOrEmpty(msgItem.Body) || msgItem.Attachments.Count != 0 || msgItem.MsgType == MsgType.CallRecord)
                    {
                        List<WhatsAppMsgItem> list;
                        if (this.manager.SearchMsgDic.TryGetValue(pair.Value, out list))
                        {
                            list.Add(msgItem);
                        }
                        else
                        {
                            list = new List<WhatsAppMsgItem>() { msgItem };
                            this.manager.SearchMsgDic.Add(pair.Value, list);
                        }
                    }
                }

                this.OnProgress(3);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.StackTrace, "LoadSearchMsgList");
            }
        }
    }
}
