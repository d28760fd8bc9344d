namespace ZALRELIN.AppData.WeChat
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using ZALRELIN.Device;
    using ZALRELIN.Common;
    using System.IO;
    using ZALRELIN.Common.Data;

    /// <summary>
    /// Reads chats and messages from an Android message database opened in WAL mode with Unix-epoch
    /// dates. Write-side members are no-ops that return 0.
    /// </summary>
    internal class AndroidWeChatMessage : IWeChatMessage
    {
        private string msgPath;
        private SqliteHelper msghelper;

        public AndroidWeChatMessage(string dbmsgpath)
        {
            msgPath = dbmsgpath;
            msghelper = new SqliteHelper(msgPath, SQLiteDateFormats.UnixEpoch, DateTimeKind.Utc, SQLiteJournalModeEnum.Wal, SQLiteConnectionFlags.Default);
        }

        public void Dispose()
        {
            msghelper.Dispose();
        }

        public bool Exists
        {
            get { return File.Exists(msgPath); }
        }
        public void Commit()
        {
        }

        /// <summary>
        /// The chatid argument is not used. This is the highest msgId across the whole message
        /// table.
        /// </summary>
        public int GetMaxLocalId(string chatid)
        {
            string sql = string.Format("select MAX(msgId) from message");
            return msghelper.ExecuteIntScalar(sql, null);
        }

        public int GetWeChatMsgTotalCount()
        {
            string sql = "select count(*) from message";
            return msghelper.ExecuteIntScalar(sql, null);
        }

        public int GetWeChatChatCount()
        {
            return 0;
        }

        /// <summary>
        /// The "weixin" system account always counts as 0, which matches GetItems skipping it.
        /// Query errors are logged and also return 0.
        /// </summary>
        public int GetWeChatChatMsgCount(string wechatid)
        {
            int iCount ;

            if (!wechatid.Equals("weixin", StringComparison.InvariantCultureIgnoreCase))
            {
                try
                {
                    string sql = "select count(*) from message where talker=@talkerId";
                    SQLiteParameter[] param = new SQLiteParameter[] { new SQLiteParameter("@talkerId", wechatid) };
                    iCount = msghelper.ExecuteIntScalar(sql, param);
                }
                catch(Exception ex)
                {
                    Loger.WriteLine(string.Format("GetWeChatChatMsgCount {0} failed:", ex), LogLevel.Error);
                    iCount = 0;
                }
            }
            else
            {
                return 0;
            }
            return iCount;
        }

        private List<BaseWeChatMsgRecord> GetWeChatMsgItems(string chatusrname)
        {
            // The talker name is quoted into the SQL text with single quotes doubled. Rows come
            // back in createTime order, which the thread merge relies on.
            string sql = "select msgId as tableid, msgId as localid, createTime as createtime, content as msg, isSend as des,status, type from message where talker='{0}'  order by createtime";
            List<MsgInfo> msgInfo = msghelper.ExecuteDataList<MsgInfo>(string.Format(sql, (chatusrname ?? string.Empty).Replace("'", "''")));
            List<BaseWeChatMsgRecord> baseWeChatMsgRecordList = new List<BaseWeChatMsgRecord>();
            foreach (MsgInfo info in msgInfo)
            {
                try
                {
                    // isSend is flipped into the des direction flag: 0 becomes 1 and 1 becomes 0.
                    // Group chats are forced to 1 whatever the stored flag. Other values pass
                    // through unchanged.
                    if (chatusrname.EndsWith("@chatroom"))
                    {
                        info.des = 1;
                    }
                    else if (info.des == 0)
                    {
                        info.des = 1;
                    }
                    else if (info.des == 1)
                    {
                        info.des = 0;
                    }
                    // createTime is stored in milliseconds and converted here to seconds, for
                    // example 1500000000123 becomes 1500000000.
                    info.createtime = info.createtime / 1000;
                    BaseWeChatMsgRecord wechatmsgRecord = new BaseWeChatMsgRecord();
                    // A bad row is logged and skipped, so the returned list can be shorter than
                    // the query result.
                    info.FillAndroid(wechatmsgRecord, chatusrname);
                    baseWeChatMsgRecordList.Add(wechatmsgRecord);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine(ex.Message, LogLevel.Error);
                }
            }
            //Clear
            if (msgInfo != null)
            {
                msgInfo.Clear();
                msgInfo = null;
            }
            return baseWeChatMsgRecordList;
        }

        private bool IsExsitChat(string chatusrname)
        {
            return true;
        }

        public IList<BaseWeChatChatRecord> GetItems()
        {
            List<BaseWeChatChatRecord> baseWeChatChatList = new List<BaseWeChatChatRecord>();
            // One row per talker. Rows with type above 10000 are left out. The modify time is the
            // latest createTime in each group.
            string sql = @"select talker as username, max(createTime) as lmodifytime from message where type <= 10000 group by talker order by lmodifytime";
            List<ChatInfo> chatInfos = msghelper.ExecuteDataList<ChatInfo>(sql);
            foreach (ChatInfo info in chatInfos)
            {
                // The system account and ids starting with gh_ are skipped. A chat that fails to
                // load is dropped without a log entry.
                if (info.username.Equals("weixin", StringComparison.InvariantCultureIgnoreCase)
                    || info.username.StartsWith("gh_"))
                    continue;

                try
                {
                    BaseWeChatChatRecord wechatChatRecord = new BaseWeChatChatRecord();
                    info.FillAndroid(wechatChatRecord);
                    wechatChatRecord.msglist = this.GetWeChatMsgItems(wechatChatRecord.chatid);
                    baseWeChatChatList.Add(wechatChatRecord);
                }
                catch
                {
                }
            }
            //Clear
            if (chatInfos != null)
            {
                chatInfos.Clear();
                chatInfos = null;
            }
            return baseWeChatChatList;
        }
        public IList<BaseWeChatAttachmentRecord> GetAttachments()
        {
            return new List<BaseWeChatAttachmentRecord>();
        }
        public int  UpdateItem(BaseWeChatMessageThreadItem<BaseWeChatChatRecord> item)
        {
            return 0;
        }
        public int ClearAll()
        {
            return 0;
        }
        public void BeginUpdate()
        {
        }
        public void EndUpdate()
        {
        }
    }
}
