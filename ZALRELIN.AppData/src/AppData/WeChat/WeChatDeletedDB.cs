/*
 * Recovers deleted chat messages from an SQLite database through SqliteHelper and groups them into
 * chat records. The first call to any count or list getter runs GetDeleteChatItems once. That
 * method learns the actual column names of fts_message_table from its table info and gathers the
 * distinct usernameids that have deleted rows. It then drops ids whose name counts as public and
 * loads each remaining id's messages into one thread. The threads and the message total are cached
 * in msgThreadlist and msgtotalcount for later calls, while GetFtsContacts and Exists query on
 * their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Common;
using System.IO;
using ZALRELIN.Common.Data;
using System.Data.SQLite;

namespace ZALRELIN.AppData.WeChat
{
    class WeChatDeletedDB : IWeChatDeletedDB, IDisposable
    {
        //fts_message_table columns define
        string CreateTimeName;
        string MsgName;
        string UserNameidName;

        string wechatbackupPath;
        string dbPath;
        SqliteHelper helper;
        List<int> deletedusernameidlist;//保存已经删除的聊天对象的usernameid
        /// <summary>
        /// Sum of messages over all loaded threads. A value of 0 makes the count getters call
        /// GetDeleteChatItems, which returns at once after the first load.
        /// </summary>
        int msgtotalcount;
        List<BaseWeChatChatRecord> msgThreadlist;
        bool bLoad;
        /// <summary>
        /// Counter appended to Unknown to name threads whose chat id is empty; it grows by one for
        /// each such thread.
        /// </summary>
        int unknownid;
        public WeChatDeletedDB(string dbpath)
        {
            this.unknownid = 0;
            this.dbPath = dbpath;
            // wechatbackupPath is the database's folder, or that folder's parent when the folder
            // name is two characters long. For /b/ab/x.db it becomes /b.
            this.wechatbackupPath = Path.GetDirectoryName(dbpath);
            var tmpfolderName = Path.GetFileName(this.wechatbackupPath);
            if (tmpfolderName.Length == 2)
            {
                this.wechatbackupPath = Path.GetDirectoryName(this.wechatbackupPath);
            }
            this.bLoad = false;
            this.deletedusernameidlist = new List<int>();
            this.msgThreadlist = new List<BaseWeChatChatRecord>();
            this.helper = new SqliteHelper(this.dbPath);
        }

        /// <summary>
        /// Clears the cached usernameids and disposes the helper. The thread list and the message
        /// count are left as they are.
        /// </summary>
        public void Dispose()
        {
            this.deletedusernameidlist.Clear();
            this.helper.Dispose();
        }

        //得到微信删除数据的总条数
        public int GetWeChatMsgTotalCount()
        {
            // The count getters and GetItems only trigger loading. bLoad keeps the queries from
            // running more than once, even when the result was empty.
            if (this.msgtotalcount == 0)
            {
                GetDeleteChatItems();
            }
            return this.msgtotalcount;
        }
        //得到微信删除聊天的总数
        public int GetWeChatChatCount()
        {
            if (this.msgThreadlist.Count == 0)
            {
                GetDeleteChatItems();
            }
            return this.msgThreadlist.Count;
        }
        //得到所有的删除数据对象
        public IList<BaseWeChatChatRecord> GetItems()
        {
            if (this.msgThreadlist.Count == 0)
            {
                GetDeleteChatItems();
            }
            return this.msgThreadlist;
        }
        //根据微信号，读取对应的聊天记录条数
        public int GetWeChatChatMsgCount(string wechatid)
        {
            if (this.msgtotalcount == 0)
            {
                GetDeleteChatItems();
            }
            var num = 0;
            // Matching ignores case. If several threads share the id, the last one's count is
            // returned, and 0 when none match.
            foreach (BaseWeChatChatRecord chatitem in this.msgThreadlist)
            {
                if (chatitem.chatid.Equals(wechatid, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (chatitem.msglist != null)
                    {
                        num = chatitem.msglist.Count;
                    }
                }
            }
            return num;
        }
        /// <summary>
        /// A username counts as public when it starts with gh_ in any case or equals one of a fixed
        /// set of names, ignoring case. Null or empty is not public.
        /// </summary>
        private bool IsPublicUserName(string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                return false;
            }
            if (username.ToLower().StartsWith("gh_") ||
                username.Equals("lbsapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("shakeapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("facebookapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("weixin", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("filehelper", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("floatbottle", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("medianote", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("fmessage", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("brandsessionholder_weapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("iwatchholder", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("brandsessionholder", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("linkedinplugin", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("voiceinputapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("blogapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("masssendapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("feedsapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("newsapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("qqmail", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("notification_messages", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Looks up the username for a usernameid in fts_username_id, and whatever string the
        /// lookup returns is tested by IsPublicUserName.
        /// </summary>
        private bool IsPublicId(int id)
        {
            string sqlstr = "select UsrName as username from fts_username_id where usernameid = @id";
            var username = this.helper.ExecuteStringScalar(sqlstr, new SQLiteParameter("@id", id));
            return IsPublicUserName(username);
        }
        /// <summary>
        /// Loads the threads at most once. If no deleted usernameids are found, all deleted rows in the
        /// message table are read as a single thread.
        /// </summary>
        private void GetDeleteChatItems()
        {
            if (bLoad)
            {
                return;
            }
            this.msgThreadlist.Clear();
            this.msgtotalcount = 0;
            // bLoad is set before any query runs, so a later call never repeats the work, even if
            // this pass found nothing.
            bLoad = true;
            if (string.IsNullOrEmpty(this.CreateTimeName) || string.IsNullOrEmpty(this.MsgName) || string.IsNullOrEmpty(this.UserNameidName))
            {
                Getfts_message_tableColumnNames();
            }
            // GetDeletedUserNameIds needs UserNameidName, so the column lookup above must come
            // first.
            AddUserNameIds(GetDeletedUserNameIds());
            long ltmpmodifytime = 0;//记录最后修改时间
            if (this.deletedusernameidlist.Count > 0)
            {
                foreach (int id in this.deletedusernameidlist)
                {
                    // Ids whose name is public are skipped, so their deleted messages are neither
                    // counted nor listed.
                    if (!IsPublicId(id))
                    {
                        var msglist = GetDeletedMsgItems(id);
                        if (msglist != null && msglist.Count > 0)
                        {
                            ltmpmodifytime = 0;
                            var msgs = ConvertToWeChatMsg(msglist, out ltmpmodifytime);
                            if (msgs != null && msgs.Count > 0)
                            {
                                this.msgtotalcount += msgs.Count;
                                // The thread takes its id and deleted flag from the first message,
                                // which is the oldest because the query sorts ascending. Its time
                                // comes from the newest message.
                                BaseWeChatChatRecord item = ConvertToWeChatChat(msgs[0].chatid, ltmpmodifytime, msgs[0].isdeleted);
                                item.msglist = msgs;
                                this.msgThreadlist.Add(item);
                            }
                        }
                    }
                }
            }
            else
            {
                // This query has no chatid, so the single thread gets an
                // "UnknownN" id.
                var msglist = GetAllDeletedMsg();
                if (msglist != null && msglist.Count > 0)
                {
                    ltmpmodifytime = 0;
                    var msgs = ConvertToWeChatMsg(msglist, out ltmpmodifytime);
                    if (msgs != null && msgs.Count > 0)
                    {
                        this.msgtotalcount += msgs.Count;
                        BaseWeChatChatRecord item = ConvertToWeChatChat(msgs[0].chatid, ltmpmodifytime, msgs[0].isdeleted);
                        item.msglist = msgs;
                        this.msgThreadlist.Add(item);
                    }
                }
            }
        }
        private BaseWeChatChatRecord ConvertToWeChatChat(string chatid, long lmodifytime, bool isdeleted)
        {
            BaseWeChatChatRecord item = new BaseWeChatChatRecord();
            if (string.IsNullOrEmpty(chatid))
            {
                item.chatid = "Unknown" + this.unknownid.ToString();
                this.unknownid++;
            }
            else if (chatid.Contains("@"))
            {
                var atIndex = chatid.LastIndexOf("@");
                var tmpwechatid = chatid.Substring(0, atIndex);
                if (chatid.Length > atIndex)
                {
                    for (int i = atIndex + 1; i < chatid.Length; i++)
                    {
                        if (chatid[i] == 'c' || chatid[i] == 'h' || chatid[i] == 'a' || chatid[i] == 't' || chatid[i] == 'r' || chatid[i] == 'm')
                        {
                            item.chatid = tmpwechatid + "@chatroom";
                            break;
                        }
                    }
                }
            }
            else
            {
                item.chatid = chatid;
            }
            item.isdeleted = isdeleted;
            // The newest message time is converted with DateTimeUtils.DateTimeFrom1970, and a
            // thread with no times gets 0.
            item.modifytime = DateTimeUtils.DateTimeFrom1970(lmodifytime);
            return item;
        }
        /// <summary>
        /// Fills one BaseWeChatMsgRecord for each FtsMsg in input order. Through lmodifytime it
        /// returns the largest modifytime, or 0 for an empty list.
        /// </summary>
        private List<BaseWeChatMsgRecord> ConvertToWeChatMsg(List<FtsMsg> deletemsglist, out long lmodifytime)
        {
            lmodifytime = 0;
            List<BaseWeChatMsgRecord> wechatmsglist = new List<BaseWeChatMsgRecord>();
            if (deletemsglist != null && deletemsglist.Count > 0)
            {
                foreach (FtsMsg msgitem in deletemsglist)
                {
                    BaseWeChatMsgRecord item = new BaseWeChatMsgRecord();
                    msgitem.Fill(item, msgitem.chatid);
                    if (msgitem.modifytime > lmodifytime)
                    {
                        lmodifytime = msgitem.modifytime;
                    }
                    wechatmsglist.Add(item);
                }
            }
            return wechatmsglist;
        }
        /// <summary>
        /// Copies the result of GetFtsMsg, which in turn copies the result of
        /// GetFtsMsgByUsernameId, into a new list.
        /// </summary>
        private List<FtsMsg> GetDeletedMsgItems(int id)
        {
            List<FtsMsg> fitlst = new List<FtsMsg>();
            var ftslist = GetFtsMsg(id);
            fitlst.AddRange(ftslist);
            return fitlst;
        }
        private List<FtsMsg> GetFtsMsg(int id)
        {
            List<FtsMsg> fitlst = new List<FtsMsg>();
            var ftslist = GetFtsMsgByUsernameId(id);
            fitlst.AddRange(ftslist);
            return fitlst;
        }
        //读取全部删除的聊天记录
        private List<FtsMsg> GetAllDeletedMsg()
        {
            if (string.IsNullOrEmpty(this.CreateTimeName) || string.IsNullOrEmpty(this.MsgName) || string.IsNullOrEmpty(this.UserNameidName))
            {
                Getfts_message_tableColumnNames();
            }
            // Column names are formatted into the query text because SQL parameters can only stand
            // for values, not identifiers.
            string sqlstr = string.Format("select  {0} as modifytime, {1} as msg, isDelete as isdeleted from fts_message_table where isDelete = 1", this.CreateTimeName, this.MsgName);
            return this.helper.ExecuteDataList<FtsMsg>(sqlstr);
        }
        private List<FtsMsg> GetFtsMsgByUsernameId(int usernameid)
        {
            if (string.IsNullOrEmpty(this.CreateTimeName) || string.IsNullOrEmpty(this.MsgName) || string.IsNullOrEmpty(this.UserNameidName))
            {
                Getfts_message_tableColumnNames();
            }
            // The left join keeps messages whose usernameid has no row in fts_username_id, and
            // such messages come back with no chatid. Rows come oldest first, and distinct drops
            // exact duplicates.
            string sqlstr = string.Format(@"select distinct b.UsrName as chatid,  a.{0} as modifytime, a.{1} as msg, a.isDelete as isdeleted 
                            from fts_message_table as a left join fts_username_id as b on a.{2} = b.usernameid 
                            where  a.isDelete = 1 and a.{2} = {3} order by modifytime ASC", this.CreateTimeName, this.MsgName, this.UserNameidName, usernameid);
            return this.helper.ExecuteDataList<FtsMsg>(sqlstr);
        }

        /// <summary>
        /// Reads the table's column list and, for each slot, takes the first column whose
        /// lower-case name contains createtime, message or usernameid. The else chain lets one
        /// column fill at most one slot, tried in that order. Slots already set are kept, and a
        /// slot with no match stays empty.
        /// </summary>
        private void Getfts_message_tableColumnNames()
        {
            var columnslist = this.helper.ExecuteDataList<ftsMsgContentColumn>("pragma table_info('fts_message_table')");
            if (columnslist != null && columnslist.Count > 0)
            {
                foreach (ftsMsgContentColumn item in columnslist)
                {
                    if (string.IsNullOrEmpty(this.CreateTimeName) && item.name.ToLower().Contains("createtime"))
                    {
                        this.CreateTimeName = item.name;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.MsgName) && item.name.ToLower().Contains("message"))
                        {
                            this.MsgName = item.name;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(this.UserNameidName) && item.name.ToLower().Contains("usernameid"))
                            {
                                this.UserNameidName = item.name;
                            }
                        }
                    }
                }
            }
        }
        //将已经删除的聊天对象名称id保存到list列表中，
        private void AddUserNameIds(List<int> idslist)
        {
            if (idslist != null && idslist.Count > 0)
            {
                foreach (int item in idslist)
                {
                    // Keeps each id only once, in the order it was first seen.
                    if (this.deletedusernameidlist.IndexOf(item) < 0)
                    {
                        this.deletedusernameidlist.Add(item);
                    }
                }
            }
        }
        //取得已经删除的聊天对象名称id
        private List<int> GetDeletedUserNameIds()
        {
            // length(...) > 0 drops rows whose usernameid is null or empty text, and the distinct
            // ids then feed AddUserNameIds.
            string sqlstr = string.Format("select distinct {0} as usernameid from fts_message_table where isDelete = 1 and length({0}) > 0", this.UserNameidName);
            return this.helper.ExecuteIntList(sqlstr);
        }

        private List<FtsSession> GetFtsSessions()
        {
            string sqlstr = "select usernameid, UsrName as chatid, isDelete from fts_username_id";
            return this.helper.ExecuteDataList<FtsSession>(sqlstr);
        }
        /// <summary>
        /// Reads username and nickname pairs from recoverid_name_archivefile, skipping null rows
        /// and public names. On any exception it logs and returns null rather than an empty list,
        /// so callers must handle null.
        /// </summary>
        public IList<FtsContact> GetFtsContacts()
        {
            try
            {
                List<FtsContact> lstones = new List<FtsContact>();
                string sqlstr = "select UsrName as username, NickName as alias from recoverid_name_archivefile";
                var ftsContacts = this.helper.ExecuteDataList<FtsContact>(sqlstr);
                if (ftsContacts != null && ftsContacts.Count > 0)
                {
                    foreach (FtsContact item in ftsContacts)
                    {
                        if (item != null)
                        {
                            if (IsPublicUserName(item.username))
                            {
                                continue;
                            }
                            lstones.Add(item);
                        }
                    }
                }
                return lstones;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("GetFtsContacts failed: ", ex);
                return null;
            }
        }
        /// <summary>
        /// Checked on each read, so it reflects the file being created or removed after
        /// construction.
        /// </summary>
        public bool Exists
        {
            get
            {
                return File.Exists(this.dbPath);
            }
        }
    }
}
