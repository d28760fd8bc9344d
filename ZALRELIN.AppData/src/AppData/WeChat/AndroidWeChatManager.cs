/*
 * Provides two Android-side readers. AndroidDeleteWeChatMessage queries a recovered
 * full-text-search database (FTS5MetaMessage joined to FTS5IndexMessage_content) for messages
 * flagged deleted and groups them into chat records. AndroidWeChatManager holds the database
 * paths, the account details, and thread and contact lists for ISocialAppWeChatManager users.
 * GetItems builds one chat per aux_index value, skipping "weixin" and "gh_" names, then appends a
 * chat named "Unknow" for deleted content rows that have no metadata row. The manager's public
 * Threads property blocks on loading until the list is completed, while the interface property
 * returns the list as it stands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using ZALRELIN.Common;
using ZALRELIN.AppData.Common;
using ZALRELIN.AppData.Data;
using ZALRELIN.Common.Data;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.AppData.WeChat;

namespace ZALRELIN.AppData.WeChat
{
    class AndroidDeleteWeChatMessage:IWeChatMessage
    {

        private const string msgDbContent = "FTS5IndexMessage_content";
        private const string msgDb = "FTS5MetaMessage";
        
        private string deleteMsgPath;
        private string account;
        /// <summary>
        /// Opened in the constructor on deleteMsgPath; every query in this class uses it until
        /// Dispose.
        /// </summary>
        SqliteHelper msghelper;

        public AndroidDeleteWeChatMessage(string currentAccount, string deleteMsgPath)
        {
            this.deleteMsgPath = deleteMsgPath;
            account = currentAccount;
            msghelper = new SqliteHelper(this.deleteMsgPath);
        }

        #region IDisposable Members

        public void Dispose()
        {
            msghelper.Dispose();
        }

        #endregion
        #region IWeChatMessage Members

        public bool Exists
        {
            get { return File.Exists(deleteMsgPath); }
        }

        public void Commit()
        {

        }

        /// <summary>
        /// Returns the largest docid in FTS5MetaMessage across all chats, whatever chatid is
        /// passed.
        /// </summary>
        public int GetMaxLocalId(string chatid)
        {
          
            string sql = string.Format("select MAX(docid) from {0}", msgDb);
            return msghelper.ExecuteIntScalar(sql);
        }

        public int GetWeChatMsgTotalCount()
        {
            string selectMsgCount = string.Format("select count(*) from {0}", msgDb);
            return msghelper.ExecuteIntScalar(selectMsgCount);
        }

        /// <summary>
        /// The escape clause makes "_" literal, so 'gh\_%' excludes "gh_abc" but keeps "ghxabc".
        /// The "weixin" and "newsapp" rows are also left out.
        /// </summary>
        public int GetWeChatChatCount()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select count(*) from SessionAbstract  where ");
            sb.Append("UsrName != 'weixin'and ");
            sb.Append("UsrName != 'newsapp' and ");
            sb.Append("UsrName not like 'gh\\_%' escape '\\'");
           return  msghelper.ExecuteIntScalar(sb.ToString());
        }

        public int GetWeChatChatMsgCount(string wechatid)
        {
            int nCount;
            // "weixin" returns 0 without a query, ignoring case. A failed query is logged and
            // counted as 0 rather than thrown.
            if (!wechatid.Equals("weixin", StringComparison.InvariantCultureIgnoreCase))
            {

                try
                {
                    // The id is bound as a parameter, so quotes in it need no escaping here,
                    // unlike GetWeChatMsgItems.
                    nCount = msghelper.ExecuteIntScalar("select count(*) from FTS5IndexMessage where aux_index=@wechatid",
                        new SQLiteParameter[] { new SQLiteParameter("@wechatid", wechatid) });
                }
                catch (Exception ex)
                {
                    ZALRELIN.Common.Loger.WriteLine(string.Format("GetWeChatChatMsgCount {0} failed:", ex), ZALRELIN.Common.LogLevel.WARNING);
                    nCount = 0;
                }
            }
            else
            {
                return 0;
            }             
            return nCount;
        }

        /// <summary>
        /// Returns a chat's messages whose content row has isdelete=1, joined on docid = id and
        /// ordered by createtime. The name is formatted into a quoted literal after single quotes
        /// are doubled, so "O'Neil" becomes O''Neil. A null name formats as an empty string.
        /// </summary>
        private List<BaseWeChatMsgRecord> GetWeChatMsgItems(string chatusrname)
        {
            string sql =

             "select docid as tableid, docid as localid, talker, timestamp as createtime, c0 as msg, status,"
           + " type from FTS5MetaMessage, FTS5IndexMessage_content where aux_index='{0}' and FTS5MetaMessage.docid"
           + " = FTS5IndexMessage_content.id and FTS5IndexMessage_content.isdelete=1  order by createtime";
           
            string escapedname = chatusrname == null ? null : chatusrname.Replace("'", "''");
            var subResult = msghelper.ExecuteDataList<MsgInfo>(string.Format(sql, escapedname));
            var result = new List<BaseWeChatMsgRecord>();
            foreach (var item in subResult)
            {
                try
                {
                    var n = new BaseWeChatMsgRecord();
                    // createtime is scaled down by 1000 before Fill, so 1500000000000 becomes
                    // 1500000000.
                    item.createtime = item.createtime / 1000;
                  
                    // A row that fails to convert is logged and skipped, so the list can be
                    // shorter than the query result.
                    item.Fill(n, chatusrname, account,item.talker);
                    result.Add(n);
                }
                catch (Exception ex)
                {
                    ZALRELIN.Common.Loger.WriteLine(ex.Message, ZALRELIN.Common.LogLevel.WARNING);
                }
            }
            if (subResult != null)
            {
                subResult.Clear();
                subResult = null;
            }
            return result;
        }

        /// <summary>
        /// Finds deleted content rows with non-empty text and no FTS5MetaMessage row sharing their
        /// id. Only the text is known, so each record gets sender "unknow" and the Normal type.
        /// </summary>
        private List<BaseWeChatMsgRecord> GetWechatMsgItemsWithOutThread()
        {
            string sql = "select c0 as msg from FTS5IndexMessage_content where  not exists "
            + "(select FTS5MetaMessage.[docid] from FTS5MetaMessage where FTS5MetaMessage.[docid]=FTS5IndexMessage_content.[id]) "
            + "and FTS5IndexMessage_content.isdelete=1 and FTS5IndexMessage_content.c0 !=''";
            var subResult = msghelper.ExecuteDataList<MsgInfo>(string.Format(sql));
            var result = new List<BaseWeChatMsgRecord>();
            foreach (var item in subResult)
            {
                try
                {
                    var n = new BaseWeChatMsgRecord();
                    n.msg = item.msg;
                    n.sender = "unknow";
                    n.isdeleted = true;
                    n.msgType = SocialAppWeChatAttachmentType.Normal;
                    result.Add(n);
                }
                catch (Exception ex)
                {
                    ZALRELIN.Common.Loger.WriteLine(ex.Message, ZALRELIN.Common.LogLevel.WARNING);
                }
            }

            return result;
        }

        private bool IsExsitChat(string chatusrname)
        {
            // The table name is "Chat_" followed by the MD5 of the name computed over its UTF-8
            // bytes.
            string chattablename = string.Format("Chat_{0}", HashHelper.ComputeMD5(chatusrname, Encoding.UTF8, false));
            return msghelper.TableExists(chattablename);
        }

        public IList<BaseWeChatChatRecord> GetItems()
        {
            List<BaseWeChatChatRecord> chats = new List<BaseWeChatChatRecord>();
            // One row per aux_index with its latest timestamp, ordered from oldest to newest
            // activity.
            string chatsql = "select aux_index as username, max(timestamp) as lmodifytime from FTS5MetaMessage group by aux_index order by lmodifytime";
            var chatResult = msghelper.ExecuteDataList<ChatInfo>(chatsql);
            foreach (var chatItem in chatResult)
            {

                // "weixin" is skipped ignoring case, but "gh_" is matched case-sensitively here.
                // An exception while building a chat drops that chat silently.
                if (!chatItem.username.Equals("weixin", StringComparison.InvariantCultureIgnoreCase) &&
                    !chatItem.username.StartsWith("gh_"))
                {
                    try
                    {
                        var chat = new BaseWeChatChatRecord();
                        chatItem.FillAndroid(chat);
                        chat.msglist = GetWeChatMsgItems(chat.chatid);                       
                        chats.Add(chat);
                    }
                    catch
                    {
                    }
                }
            }
            // The "Unknow" chat is appended last, and only when at least one orphaned deleted row
            // exists.
            var messages = GetWechatMsgItemsWithOutThread();
            if(messages.Count > 0)
            {
                BaseWeChatChatRecord chat = new BaseWeChatChatRecord();
                chat.chatid = "Unknow";
                chat.chattype = SocialAppWeChatThreadType.Normal;
                chats.Add(chat);
                chat.msglist = messages;          
            }
          
            if (chatResult != null)
            {
                chatResult.Clear();
                chatResult = null;
            }            
            return chats;
        }

        /// <summary>
        /// Always an empty list; this reader yields no attachments.
        /// </summary>
        public IList<BaseWeChatAttachmentRecord> GetAttachments()
        {
            return new List<BaseWeChatAttachmentRecord>();
        }

        public int UpdateItem(BaseWeChatMessageThreadItem<BaseWeChatChatRecord> item)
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

        #endregion
    }

    /// <summary>
    /// Implements the manager interfaces over the Android message, deleted-message and account
    /// database paths. The thread and contact lists receive this instance when constructed.
    /// </summary>
    class AndroidWeChatManager : ISocialAppWeChatManager, IMobileResManager, IDisposable
    {
        private AndroidWeChatThreadList threads;
        private AndroidWeChatContactItemList contacts;
        private WeChatAccount wechatAccount;
        private string imei;
        private string uid;
        private string messagePath;
        private string accountPath;
        private string deleteMessagePath;
        private string password;

        public AndroidWeChatManager(string messagePath, string deleteMessagePath, string accountPath)
        {
            this.messagePath = messagePath;
            this.accountPath = accountPath;
            this.deleteMessagePath = deleteMessagePath;
            threads = new AndroidWeChatThreadList(this);
            contacts = new AndroidWeChatContactItemList(this);
            wechatAccount = new WeChatAccount();
        }

        ~AndroidWeChatManager()
        {
            // Dispose(false) does no work, because all cleanup sits in the disposing branch.
            Dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each list is disposed, cleared and then set to null. A second call finds the fields null
        /// and does nothing more.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (threads != null)
                {
                    threads.Dispose();
                    threads.Clear();
                    threads = null;
                }
                if (contacts != null)
                {
                    contacts.Dispose();
                    contacts.Clear();
                    contacts = null;
                }
                if (wechatAccount != null)
                {
                    wechatAccount = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the cached StatItem.Count while the stat item is not dirtied. When it is
        /// dirtied, the count is summed over threads only once sync has completed, otherwise it is
        /// 0. For example, a completed sync with threads of 3 and 5 messages gives 8.
        /// </summary>
        public int MsgTotalCount
        {
            get
            {
                if (!threads.StatItem.IsDirtied)
                {
                    return threads.StatItem.Count;
                }
                if (threads.SyncState == SyncState.Completed)
                {
                    int count = 0;
                    foreach (WeChatThread thread in threads)
                    {
                        count += thread.WeChatMsgItems.Count;
                    }
                    return count;
                }
                return 0;
            }
        }

        public AndroidWeChatThreadList Threads
        {
            get
            {
                // Blocks the caller until loading finishes whenever the list is not yet completed.
                // If Load returns no task, there is nothing to wait on.
                if (threads == null || threads.SyncState != SyncState.Completed)
                {
                    IAsyncTask task = threads.Load(null, null);
                    if (task != null)
                    {
                        task.WaitDone();
                    }
                }
                return threads;
            }
        }

        /// <summary>
        /// Unlike the public Threads property, this does not trigger a load, so callers may see an
        /// incomplete list.
        /// </summary>
        ISocialAppWeChatThreadList ISocialAppWeChatManager.Threads
        {
            get { return threads; }
        }

        public AndroidWeChatContactItemList Contacts
        {
            get { return contacts; }
        }

        ISocialAppWeChatContactItemList ISocialAppWeChatManager.Contacts
        {
            get { return contacts; }
        }

        public IAsyncTask LoadContactsTask(SyncCompletedHandler completed, object userstate)
        {
            return contacts.Load(completed, userstate);
        }

        /// <summary>
        /// bLoadDeleted is passed through to the thread list, which decides whether deleted
        /// messages are loaded.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler completed, object userState, bool bLoadDeleted)
        {
            return threads.Load(completed, userState, bLoadDeleted);
        }

        public void SetWeChatAccount(string wechatid, string phonenumber, string name)
        {
            wechatAccount = new WeChatAccount(wechatid, phonenumber, name);
        }

        public string MessagePath
        {
            get { return messagePath; }
            set { messagePath = value; }
        }

        public string ContactPath
        {
            get { return accountPath; }
            set { accountPath = value; }
        }

        public ISocialAppWeChatAccount Account
        {
            get { return wechatAccount; }
            set
            {
                // Copies the incoming account's fields into a new WeChatAccount rather than
                // keeping the given object. A null value throws a NullReferenceException.
                wechatAccount = new WeChatAccount(value.Id, value.PhoneNumber, value.Name);
                wechatAccount.HeadImage = value.HeadImage;
            }
        }

        public string IMEI
        {
            get { return imei; }
            set { imei = value; }
        }

        public string Uid
        {
            get { return uid; }
            set { uid = value; }
        }

        /// <summary>
        /// Read-only; it is set only by the constructor.
        /// </summary>
        public string DeleteMessagePath
        {
            get { return deleteMessagePath; }
        }

        public SmsCapacitabilities Capacitabilities
        {
            // Always reports read capability.
            get { return SmsCapacitabilities.Read; }
        }
    }
}
