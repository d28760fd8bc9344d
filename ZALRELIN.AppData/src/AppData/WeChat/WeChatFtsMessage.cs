/*
 * Reads messages that are flagged as deleted from a WeChat full-text-search SQLite database and
 * groups them into chat records, one per user-name id. Loading happens lazily on the first count
 * or item request: the content tables are listed, deleted user-name ids are collected from every
 * table, then each id's deleted messages are fetched from all tables and converted. The results
 * are cached in the instance, and a flag stops any later reload, so each instance reads the
 * database at most once. Dispose releases the shared SqliteHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Common.Data;

namespace ZALRELIN.AppData.WeChat
{
    class WeChatFtsMessage:IWeChatFtsMessage, IDisposable
    {
        string CreateTimeName;
        string MsgName;
        string UserNameidName;
        string wechatbackupPath;
        string dbPath;
        SqliteHelper helper;
        /// <summary>
        /// Distinct ids in first-seen order; each one becomes at most one chat record.
        /// </summary>
        List<int> deletedusernameidlist;
        int msgtotalcount;
        List<BaseWeChatChatRecord> msgThreadlist;

        /// <summary>
        /// record if it loads or not, support reload cached data for each UI updating
        /// </summary>
        bool bLoad;

        /// <summary>
        /// Counter for chats with no user name, giving "Unknown0", "Unknown1" and so on within this
        /// instance.
        /// </summary>
        int unknownid = 0;
        public WeChatFtsMessage(string dbpath)
        {
            dbPath = dbpath;
            // For a path like root/ab/x.db the parent folder "ab" has two characters, so the
            // backup path moves up to root.
            wechatbackupPath = Path.GetDirectoryName(dbpath);
            if (Path.GetFileName(wechatbackupPath).Length == 2)
            {
                wechatbackupPath = Path.GetDirectoryName(wechatbackupPath);
            }
            bLoad = false;
            deletedusernameidlist = new List<int>();
            msgThreadlist = new List<BaseWeChatChatRecord>();
            helper = new SqliteHelper(dbPath,  SQLiteDateFormats.UnixEpoch);

        }

        public void Dispose()
        {
            deletedusernameidlist.Clear();
            helper.Dispose();
        }

        public int GetWeChatMsgTotalCount()
        {
            // A zero total can also mean the load ran and found nothing; the bLoad guard then
            // makes the call return 0 without querying again.
            if (msgtotalcount == 0)
            {
                GetDeleteChatItems();
            }
            return msgtotalcount;
        }

        public int GetWeChatChatCount()
        {
            if (msgThreadlist.Count == 0)
            {
                GetDeleteChatItems();
            }
            return msgThreadlist.Count;
        }

        public IList<BaseWeChatChatRecord> GetItems()
        {
            if (msgThreadlist.Count == 0)
            {
                GetDeleteChatItems();
            }
            return msgThreadlist;
        }

        public int GetWeChatChatMsgCount(string wechatid)
        {
            if (msgtotalcount == 0)
            {
                GetDeleteChatItems();
            }
            int totalcount = 0;
            // Matching ignores case. If several records share the id, the count of the last one
            // wins; no match gives 0.
            foreach (BaseWeChatChatRecord record in msgThreadlist)
            {
                if (record.chatid.Equals(wechatid, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (record.msglist != null)
                    {
                        totalcount = record.msglist.Count;
                    }
                }
            }
            return totalcount;
        }

        private void GetDeleteChatItems()
        {
            // The flag is set before any query runs, so a load that throws part-way is never
            // retried and keeps whatever it had gathered.
            if (bLoad)
            {
                return;
            }
            msgThreadlist.Clear();
            msgtotalcount = 0;
            bLoad = true;
            //get message table list
            List<string> tablelist = GetFtsMessageTables();
            // Ids are gathered from all tables first, so a chat spread across several tables is
            // built once with messages from each.
            foreach (string tablename in tablelist)
            {
                AddUserNameIds(GetDeletedUserNameIds(tablename));
            }
            if (deletedusernameidlist.Count > 0)
            {
                foreach (int id in deletedusernameidlist)
                {
                    long modifytime = 0L;
                    List<FtsMsg> deletedmsglist = GetDeletedMsgItems(id, tablelist.ToArray());
                    if (deletedmsglist != null && deletedmsglist.Count > 0)
                    {
                        List<BaseWeChatMsgRecord> msglist = ConvertToWeChatMsg(deletedmsglist, out modifytime);
                        if (msglist != null && msglist.Count > 0)
                        {
                            msgtotalcount += msglist.Count;
                            // The chat takes its id and deleted flag from the first message, which
                            // comes from the first table in the list that returned rows for this
                            // id.
                            BaseWeChatChatRecord record = ConvertToWeChatChat(msglist[0].chatid, modifytime, msglist[0].isdeleted);
                            record.msglist = msglist;
                            msgThreadlist.Add(record);
                        }
                    }
                }
            }
        }

        private BaseWeChatChatRecord ConvertToWeChatChat(string chatid, long lmodifytime, Boolean isdeleted)
        {
            BaseWeChatChatRecord record = new BaseWeChatChatRecord();
            if (string.IsNullOrEmpty(chatid))
            {
                // An empty chat id comes from the left join finding no fts_username_id row for the
                // id.
                record.chatid = "Unknown" + unknownid.ToString();
                unknownid++;
            }
            else
            {
                record.chatid = chatid;
            }
            record.isdeleted = isdeleted;
            record.modifytime = DateTimeUtils.DateTimeFrom1970((double)lmodifytime);            
            return record;
        }

        private List<BaseWeChatMsgRecord> ConvertToWeChatMsg(List<FtsMsg> deletemsglist, out long lmodifytime)
        {
            lmodifytime = 0L;
            List<BaseWeChatMsgRecord> recordlist = new List<BaseWeChatMsgRecord>();
            if (deletemsglist != null && deletemsglist.Count > 0)
            {
                foreach (FtsMsg msg in deletemsglist)
                {
                    BaseWeChatMsgRecord record = new BaseWeChatMsgRecord();
                    msg.Fill(record, msg.chatid);
                    // The chat's modify time is the newest message time; it stays 0 when the list
                    // is empty.
                    if (msg.modifytime > lmodifytime)
                    {
                        lmodifytime = msg.modifytime;
                    }
                    recordlist.Add(record);
                }
            }
            return recordlist;
        }

        private List<FtsMsg> GetDeletedMsgItems(int id, string[] messagetableslist)
        {
            List<FtsMsg> deletedMsglist = new List<FtsMsg>();
            if (messagetableslist != null)
            {
                List<FtsMsg> deletedItem = GetFtsMsg(id, messagetableslist);
                if (deletedItem != null && deletedItem.Count > 0)
                {
                    deletedMsglist.AddRange(deletedItem);
                }
            }
            return deletedMsglist;
        }

        private List<FtsMsg> GetFtsMsg(int id, string[] messagetableslist)
        {
            List<FtsMsg> deletedMsglist = new List<FtsMsg>();
            foreach (string tablename in messagetableslist)
            {
                List<FtsMsg> msg = GetFtsMsgByUsernameId(id, tablename);
                if (msg != null && msg.Count > 0)
                {
                    deletedMsglist.AddRange(msg);
                }
            }
            return deletedMsglist;
        }

        private List<FtsMsg> GetFtsMsgByUsernameId(int usernameid, string tablename)
        {
            // Column names are detected from the first table queried and reused for the others. If
            // any name is still empty, detection runs again on the next table.
            if (String.IsNullOrEmpty(CreateTimeName) || String.IsNullOrEmpty(MsgName) || String.IsNullOrEmpty(UserNameidName))
            {
                GetFtsMsgColumnNames(tablename);
            }
            // Left join keeps messages whose id has no user-name row, with a null chatid. Rows are
            // ordered by time only within one table; results from several tables are appended in
            // table order.
            string sqlstr = string.Format(@"select distinct b.UsrName as chatid,  a.{0} as modifytime, a.{1} as msg, a.isdeleted as isdeleted 
                            from {2} as a left join fts_username_id as b on a.{3} = b.usernameid 
                            where  a.isdeleted = 1 and a.{3} = {4} order by modifytime ASC", CreateTimeName, MsgName, tablename, UserNameidName, usernameid);
            return helper.ExecuteDataList<FtsMsg>(sqlstr);
        }

        private void GetFtsMsgColumnNames(string tablename)
        {
            List<ftsMsgContentColumn> collist = helper.ExecuteDataList<ftsMsgContentColumn>(string.Format("pragma table_info('{0}')", tablename));
            if (collist != null && collist.Count > 0)
            {
                foreach (ftsMsgContentColumn col in collist)
                {
                    // Matching is by lower-case substring, and the first matching column wins.
                    // Because of the else-if chain, a column that matches createtime is never
                    // checked for the other two names.
                    if (String.IsNullOrEmpty(CreateTimeName) && col.name.ToLower().Contains("createtime"))
                    {
                        CreateTimeName = col.name;
                    }
                    else if (String.IsNullOrEmpty(MsgName) && col.name.ToLower().Contains("message"))
                    {
                        MsgName = col.name;
                    }
                    else if ( String.IsNullOrEmpty(UserNameidName) && col.name.ToLower().Contains("usernameid"))
                    {
                        UserNameidName = col.name;
                    }
                }
            }
        }

        private void AddUserNameIds(List<int> idslist)
        {
            if (idslist != null && idslist.Count >0)
            {
                foreach (int id in idslist)
                {
                    // Linear search keeps the list free of duplicates while preserving insertion
                    // order.
                    if (deletedusernameidlist.IndexOf(id) < 0)
                    {
                        deletedusernameidlist.Add(id);
                    }
                }
            }
        }

        private List<int> GetDeletedUserNameIds(string tablename)
        {
            // Unlike the message query, this uses the fixed column name c0usernameid rather than a
            // detected one.
            string sqlstr = string.Format("select distinct c0usernameid as usernameid from {0} where isdeleted = 1 ", tablename);
           return helper.ExecuteList<int>(sqlstr, null);
        }

        private List<FtsSession> GetFtsSessions()
        {
            string sqlstr = @"select usernameid, UsrName as chatid, isdeleted from fts_username_id";
            return helper.ExecuteDataList<FtsSession>(sqlstr);
        }

        private List<string> GetFtsMessageTables()
        {
            try
            {
               // SQLite LIKE ignores ASCII case, so any table whose name ends in "content" in any
               // case is included.
               string sqlstr = @"select name from sqlite_master where type = 'table' and name like '%content'";
               return helper.ExecuteList<string>(sqlstr, null);
            }
            catch
            { 
                //if open sqlite db failed, use this items
                return new List<string>() { "fts_message_table_7_content" };
            }
        }

        #region IWeChatFtsMessage Members

        public bool Exists
        {
            get
            {
                return File.Exists(dbPath);
            }
        }

        #endregion
    }

    class ftsMsgContentColumn
    {
        [Obfuscation]
        public string name;
        [Obfuscation]
        public string type;
        [Obfuscation]
        public bool notnull;
        [Obfuscation]
        public object dflt_value;
        [Obfuscation]
        public bool pk;
    }

    /// <summary>
    /// Field names match the aliases in the deleted-message query so rows map onto them.
    /// </summary>
    class FtsMsg
    {
        [Obfuscation]
        public string chatid;
        [Obfuscation]
        public long modifytime;
        [Obfuscation]
        public string msg;
        [Obfuscation]
        public Boolean isdeleted;
        public void Fill(BaseWeChatMsgRecord record, string chatid)
        {
            // Only the text after the last '@' is checked. If it holds any of the letters c, h, a,
            // t, r or m, the id becomes name plus "@chatroom". For example, "123@chatroom" stays
            // the same, while "abc@xyz" matches none of them and leaves record.chatid unset.
            if (!string.IsNullOrEmpty(chatid) && chatid.Contains("@"))
            {
                int index = chatid.LastIndexOf("@");
                string name = chatid.Substring(0, index);
                if (chatid.Length > index)
                {
                    for (int i = index + 1; i < chatid.Length; i++)
                    {
                        if (chatid[i] == 'c' || chatid[i] == 'h' || chatid[i] == 'a' || chatid[i] == 't' || chatid[i] == 'r' || chatid[i] == 'm')
                        {
                            record.chatid = name + "@chatroom";
                            break;
                        }
                    }
                }
            }
            else
            {
                record.chatid = chatid;
            }
            record.msg = msg;
            record.modifytime = DateTimeUtils.DateTimeFrom1970((double)modifytime);
            // In a group chat a body such as "wxid_ab:hello" is split at the first colon into
            // sender "wxid_ab" and text "hello". A body with no colon, or with one at position 0,
            // stays whole.
            if (!string.IsNullOrEmpty(record.chatid) && record.chatid.EndsWith("@chatroom") && !string.IsNullOrEmpty(msg) && msg.StartsWith("wxid"))
            {
                int sendindex = msg.IndexOf(":");
                if (sendindex > 0)
                {
                    record.sender = msg.Substring(0, sendindex);
                    int len = msg.Length - (sendindex + 1);
                    record.msg = msg.Substring(sendindex + 1, len);
                }
            }
            // When no sender was split out, the chat id stands in as the sender.
            if (string.IsNullOrEmpty(record.sender))
            {
                record.sender = record.chatid;
            }
             record.msgType = SocialAppWeChatAttachmentType.Normal;
            record.isdeleted = isdeleted;
        }
    }

    /// <summary>
    /// Field names match the usernameid, chatid and isdeleted columns read from fts_username_id.
    /// </summary>
    class FtsSession
    {
        [Obfuscation]
        public int usernameid;
        [Obfuscation]
        public string chatid;
        [Obfuscation]
        public bool isdeleted;
        public void Fill(BaseWeChatChatRecord record, long lmodifytime)
        {
            // Same chat-id normalization as FtsMsg.Fill. The modify time comes from the caller,
            // because a session row carries no time of its own.
            if (!string.IsNullOrEmpty(chatid) && chatid.Contains("@"))
            {
                int index = chatid.LastIndexOf("@");
                string name = chatid.Substring(0, index);
                if (chatid.Length > index)
                {
                    for (int i = index + 1; i < chatid.Length; i++)
                    {
                        if (chatid[i] == 'c' || chatid[i] == 'h' || chatid[i] == 'a' || chatid[i] == 't' || chatid[i] == 'r' || chatid[i] == 'm')
                        {
                            record.chatid = name + "@chatroom";
                            break;
                        }
                    }
                }
            }
            else
            {
                record.chatid = chatid;
            }
            record.modifytime = DateTimeUtils.DateTimeFrom1970((double)lmodifytime);
            record.isdeleted = isdeleted;
        }
    }
}
