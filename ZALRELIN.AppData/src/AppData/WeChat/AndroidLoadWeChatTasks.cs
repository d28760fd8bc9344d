namespace ZALRELIN.AppData.WeChat
{
    using System;
    using System.Collections.Generic;
    using ZALRELIN.Device.SocialApp;
    using ZALRELIN.Device;
    using ZALRELIN.Device.App;
    using ZALRELIN.Common;
    using System.Collections;
    using ZALRELIN.AppData.WeChat;
    using ZALRELIN.AppData.Data;
    using System.IO;
    using System.Xml;
    using System.Data.SQLite;
    using ZALRELIN.Common.Data;

    /// <summary>
    /// Merges chats recovered from the deleted-message database into the owner's thread list. It
    /// sets the owner to Syncing but never sets a final state; the caller does that.
    /// </summary>
    sealed class AndroidLoadWeChatDeleteListTask : AsyncTask
    {
        private AndroidWeChatThreadList owner;
        private string deletedmsgpath;
        private bool forceReload;
        public AndroidLoadWeChatDeleteListTask(AndroidWeChatThreadList owner, string deletedmsgpath, bool forceReload, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = owner;
            this.deletedmsgpath = deletedmsgpath;
            this.owner.SyncState = SyncState.Syncing;
            this.forceReload = forceReload;
        }

        protected override bool OnWork(object workuserstate)
        {
            if (!IsCancelled)
            {
                this.LoadDeltedChat();
            }

            return true;
        }

        private void LoadDeltedChat()
        {
            if (string.IsNullOrEmpty(this.deletedmsgpath) || !File.Exists(this.deletedmsgpath))
            {
                Loger.WriteLine("Deleted msgdb path is null", LogLevel.Error);
                return;
            }
            try
            {
                // The database is opened with the account id, so Owner.Account must already be
                // set. Any failure is swallowed and leaves a partial merge.
                using (IWeChatMessage sql = WeChatUtils.GetAndroidDeleteWechatDB(owner.Owner.Account.Id, this.deletedmsgpath))
                {
                    if (sql.Exists)
                    {
                        int msgTotalCount = sql.GetWeChatMsgTotalCount();
                        // This overwrites the statistic count set by the main load with the
                        // deleted-database total.
                        StatItem trans = this.owner.StatItem;
                        trans.Count = msgTotalCount;
                        trans.IsDirtied = false;
                        IList<BaseWeChatChatRecord> wechatchatRecordList = sql.GetItems();
                        foreach (var chatRecord in wechatchatRecordList)
                        {
                            if (IsCancelled)
                            {
                                break;
                            }
                            AndroidWeChatThread wechatThread = new AndroidWeChatThread(owner.Owner, chatRecord);
                            if (wechatThread.ThreadType == SocialAppWeChatThreadType.Room)
                            {
                                AndroidWeChatContactItem contact = owner.Owner.Contacts.Find(chatRecord.chatid);
                                if (contact != null)
                                {
                                    wechatThread.ChatName = contact.Alias;
                                }
                            }
                            this.AddDeletedThread(wechatThread, chatRecord.msglist);

                        }
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// A chat with no existing thread becomes a new thread marked deleted. Otherwise each
        /// recovered message is inserted into the existing thread by time.
        /// </summary>
        private void AddDeletedThread(AndroidWeChatThread newThread, List<BaseWeChatMsgRecord> msglist)
        {
            try
            {
                AndroidWeChatThread thread = (AndroidWeChatThread)FindThread(newThread.ChatId);
                if (thread == null)
                {
                    foreach (var msg in msglist)
                    {
                        if (IsCancelled)
                        {
                            break;
                        }
                        if (!string.IsNullOrEmpty(msg.sender))
                        {
                            AndroidWeChatContactItem contact = owner.Owner.Contacts.Find(msg.sender);
                            if (contact != null)
                            {
                                msg.sendername = contact.Alias;
                            }
                        
                            // For a single chat, the thread name follows the last non-empty
                            // sender. If no alias was found, the raw sender value is used.
                            if (newThread.ThreadType == SocialAppWeChatThreadType.Singal)
                            {
                                newThread.ChatName = msg.sendername;
                            }
                        }
                        else
                        {
                            // A message with no sender is treated as sent by the account and gets
                            // its head image.
                            if (owner.Owner.Account != null && !string.IsNullOrEmpty(owner.Owner.Account.HeadImage))
                            {
                                msg.sendheadimages = new string[] { owner.Owner.Account.HeadImage };
                            }
                        }

                        AndroidWeChatMsgItem wechatMsgItem = new AndroidWeChatMsgItem(newThread, msg);
                        newThread.IsDeleted = true;
                        newThread.WeChatMsgItems.ListAdd(wechatMsgItem);
                        wechatMsgItem.AcceptChanges();
                    }
                    owner.ListAdd(newThread);
                    newThread.AcceptChanges();
                    newThread.WeChatMsgItems.SyncState = SyncState.Done;
                }
                else
                {
                    foreach (var msg in msglist)
                    {
                        if (IsCancelled)
                        {
                            break;
                        }
                        // pos is one before the first message newer than msg, or 0 if that is the
                        // first message. If none is newer, it is the last index. Example: with
                        // times 10, 20, 30 and msg at 25, the first newer message is at index 2,
                        // so pos is 1 and msg goes in between 10 and 20, not between 20 and 30.
                        int pos = -1;
                        for (int i = 0; i < thread.WeChatMsgItems.Count; i++)
                        {
                            if (msg.modifytime < thread.WeChatMsgItems[i].MsgTime)
                            {
                                pos = i - 1;
                                if (pos >= 0)
                                    break;
                                else
                                {
                                    pos = 0;
                                    break;
                                }
                            }
                        }

                        if (pos == -1)
                        {
                            if (thread.WeChatMsgItems.Count > 0)
                            {
                                pos = thread.WeChatMsgItems.Count - 1;
                            }
                            else
                            {
                                pos = 0;
                            }
                        }

                        AndroidWeChatMsgItem wechatMsgItem = new AndroidWeChatMsgItem(thread, msg);
                        // The sender is cleared on merged messages, so their sender details are
                        // not resolved the way new threads' messages are.
                        wechatMsgItem.Sender = string.Empty;
                        thread.WeChatMsgItems.Insert(pos, wechatMsgItem);
                        thread.IsDeleted = true;
                    }
                    thread.AcceptChanges();
                }

            }
            catch (Exception ex)
            {
                Loger.WriteLine("AddDeletedThread failed: " + ex.Message, LogLevel.Error);
            }
        }
        private ISocialAppWeChatThread FindThread(string chatid)
        {
            try
            {
                if (!string.IsNullOrEmpty(chatid) && owner != null)
                {
                    foreach (ISocialAppWeChatThread t in owner)
                    {
                        if (t.ChatId.Equals(chatid, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return t;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("FindThread failed: " + ex.Message, LogLevel.Error);
            }
            return null;
        }
        /// <summary>
        /// Group-chat ids give an empty alias when looking up a message sender. Missing contacts or
        /// names also give an empty string.
        /// </summary>
        private string GetContactAlias(string username, bool ismsg)
        {
            if (this.owner.Owner.Contacts != null &&!string.IsNullOrEmpty(username))
            {
                if (ismsg && username.EndsWith("@chatroom"))
                {
                    return string.Empty;
                }
                AndroidWeChatContactItem contact = this.owner.Owner.Contacts.Find(username);
                if (contact != null)
                {
                    return contact.Alias;
                }
            }
            return string.Empty;
        }

    }

    /// <summary>
    /// Loads contacts once. A list already in the Done state is left as is, so forceReload has no
    /// effect here.
    /// </summary>
    sealed class AndroidLoadWeChatContactListTask : AsyncTask
    {
        private AndroidWeChatContactItemList owner;
        private bool forceReload;
        public AndroidLoadWeChatContactListTask(AndroidWeChatContactItemList owner, bool forceReload, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = owner;
            this.forceReload = forceReload;
            owner.SyncState = SyncState.Syncing;
        }

        protected override bool OnWork(object workUserState)
        {
            bool success = false;

            if (owner.SyncState == SyncState.Done)
                return true;

            // The list is cleared before loading, so a failed or cancelled load leaves the list
            // empty or partial.
            owner.ListClear();

            //Load Contact
            if (File.Exists(owner.Owner.MessagePath) && !IsCancelled)
            {
                Loger.WriteLine("Start LoadWeChatContact", LogLevel.Info);
                success = LoadWeChatContact(this.owner.Owner.MessagePath);
            }
            else
            {
                Loger.WriteLine("Can not find WeChatContact db", LogLevel.Info);
            }

            if (success)
                this.owner.SyncState = SyncState.Done;
            else
                this.owner.SyncState = SyncState.Failed;

            return success && base.OnWork(workUserState);
        }

        private bool LoadWeChatContact(string dbPath)
        {
            bool success = false;
            try
            {
                using (IWeChatContacts wechatcontacts = WeChatUtils.GetAndroidWeChatContatctDB(dbPath))
                {
                    if (wechatcontacts.Exists)
                    {
                        int totalCount = wechatcontacts.GetWeChatContactsCount();
                        foreach (var record in wechatcontacts.GetItems())
                        {
                            if (IsCancelled)
                            {
                                break;
                            }
                            AndroidWeChatContactItem item = new AndroidWeChatContactItem(owner.Owner, record);
                            owner.ListAdd(item);
                            item.AcceptChanges();
                        }
                        // A cancelled load still counts as success and marks the list Done with
                        // partial contents.
                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("LoadWeChatContact failed: " + ex, LogLevel.Error);
                success = false;
            }
            return success;
        }
    }
    

    /// <summary>
    /// Full load: contacts first, then the account, chats and messages, then, when asked, the
    /// deleted messages. Contacts must load first because aliases and room names are looked up
    /// during the merge.
    /// </summary>
    sealed class AndroidLoadWeChatThreadListTask : AsyncTask
    {
        private AndroidWeChatThreadList owner;
        private bool forceReload;
        private bool bLoadDelted;
        public AndroidLoadWeChatThreadListTask(AndroidWeChatThreadList owner, bool forceReload, SyncCompletedHandler completed, object userState,bool bLoadDelted = false)
            : base(completed, userState)
        {
            this.owner = owner;
            this.forceReload = forceReload;
            owner.SyncState = SyncState.Syncing;
            this.bLoadDelted = bLoadDelted;
        }

        protected override bool OnWork(object workUserState)
        {
            bool success = false;

            // A list already Done is returned without reloading, even when forceReload is set.
            if (owner.SyncState == SyncState.Done)
                return true;

           owner.ListClear();

           //Load Contact
           IAsyncTask task = owner.Owner.Contacts.Load(null, null);
           this.ExecuteTask(task);

            if (File.Exists(owner.Owner.MessagePath))
            {
                // The account must be set before loading deleted messages, because that database
                // is opened with the account id.
                owner.Owner.Account = GetCurrentAccount();
                success = LoadWeChat(owner.Owner.MessagePath);
                if (bLoadDelted)
                {
                    //加载删除的记录
                    if (!IsCancelled)
                    {
                        // Runs on this worker and waits for it to finish, so the final SyncState
                        // below covers both loads.
                        AndroidLoadWeChatDeleteListTask loadDelete = new AndroidLoadWeChatDeleteListTask(this.owner, owner.Owner.DeleteMessagePath, forceReload, null, null);
                        loadDelete.Start();
                        loadDelete.WaitDone();
                    }
                }
            }
            if (success)
                this.owner.SyncState = SyncState.Done;
            else
                this.owner.SyncState = SyncState.Failed;

            return success && base.OnWork(workUserState);
        }

        private bool LoadWeChat(string dbPath)
        {
            bool success = false;
            using (IWeChatMessage sql = WeChatUtils.GetAndroidWechatDB(dbPath))
            {
                if (sql.Exists)
                {
                    int msgTotalCount = sql.GetWeChatMsgTotalCount();
                    StatItem trans = owner.StatItem;
                    trans.Count = msgTotalCount;
                    trans.IsDirtied = false;
                    //Load Chat
                    IList<BaseWeChatChatRecord> wechatchatRecordList = sql.GetItems();
                   
                    int loadCount = 0;
                    int loadattachCount = 0;
                    foreach (var chatRecord in wechatchatRecordList)
                    {
                        if (IsCancelled)
                        {
                            break;
                        }
                        AndroidWeChatThread wechatThread = new AndroidWeChatThread(owner.Owner, chatRecord);
                        List<BaseWeChatMsgRecord> messages = chatRecord.msglist;
                        int count = messages.Count;
                        if (wechatThread.ThreadType == SocialAppWeChatThreadType.Room)
                        {
                            AndroidWeChatContactItem contact = owner.Owner.Contacts.Find(chatRecord.chatid);
                            if (contact != null)
                            {
                                wechatThread.ChatName = contact.Alias;
                            }
                        }
                        foreach (var msg in messages)
                        {
                            if (IsCancelled)
                            {
                                break;
                            }

                            if (!string.IsNullOrEmpty(msg.sender))
                            {
                                AndroidWeChatContactItem contact = owner.Owner.Contacts.Find(msg.sender);
                                if (contact != null)
                                {
                                    msg.sendername = contact.Alias;
                                }

                                if (wechatThread.ThreadType == SocialAppWeChatThreadType.Singal)
                                {
                                    wechatThread.ChatName = msg.sendername;
                                }
                            }
                            else
                            {
                                if (owner.Owner.Account != null && !string.IsNullOrEmpty(owner.Owner.Account.HeadImage))
                                {
                                    msg.sendheadimages = new string[] { owner.Owner.Account.HeadImage };
                                }
                            }

                            AndroidWeChatMsgItem wechatMsgItem = new AndroidWeChatMsgItem(wechatThread, msg);
                            loadCount++;
                            // Progress as a percentage of all messages, for example 250 of 1000
                            // gives 25. A zero total cannot reach here, because the loop only runs
                            // when messages exist. The value is capped at 100 because chats are
                            // grouped by talker and rows with type above 10000 are left out.
                            this.OnProgress(Math.Min(loadCount * 100 / msgTotalCount, 100));
                            wechatThread.WeChatMsgItems.ListAdd(wechatMsgItem);
                            wechatMsgItem.AcceptChanges();
                        }
                        owner.ListAdd(wechatThread);
                        wechatThread.AcceptChanges();
                        wechatThread.WeChatMsgItems.SyncState = SyncState.Done;
                        loadattachCount += count;
                    }
                    success = true;
                }
            }
            return success;
        }
        /// <summary>
        /// Account fields come from the app's preferences XML, trying the shared_prefs location and
        /// then the sp location. The head image comes from userinfo2. Any error is only traced, and
        /// the account is returned with whatever fields were already set.
        /// </summary>
        public ISocialAppWeChatAccount GetCurrentAccount()
        {
            WeChatAccount acc = new WeChatAccount();
            try
            {

                XmlDocument doc = new XmlDocument();
                // With no resolver, the preferences file cannot pull in external entities or DTDs.
                doc.XmlResolver = null;
                string configpath = Path.Combine(Path.GetDirectoryName(owner.Owner.ContactPath), @"..\..\shared_prefs\com.tencent.mm_preferences.xml");
                if (!File.Exists(configpath))
                {
                    configpath = Path.Combine(Path.GetDirectoryName(owner.Owner.ContactPath), @"..\..\..\sp\com.tencent.mm_preferences.xml");
                }
                if (File.Exists(configpath))
                {
                    doc.Load(configpath);
                    foreach (XmlNode node in doc.SelectSingleNode("/map").ChildNodes)
                    {
                        // A child node without a name attribute throws here and ends the parsing
                        // of the remaining settings.
                        if (node.Attributes["name"].Value.Equals("login_weixin_username"))
                        {
                            acc.Id = node.InnerText;
                        }
                        else if (node.Attributes["name"].Value.Equals("last_login_nick_name"))
                        {
                            acc.Name = node.InnerText;
                        }
                        else if (node.Attributes["name"].Value.Equals("login_user_name"))
                        {
                            acc.PhoneNumber = node.InnerText;
                        }
                    }
                }

                string dbmsgpath = owner.Owner.MessagePath;
                using (SqliteHelper helper = new SqliteHelper(dbmsgpath, SQLiteDateFormats.UnixEpoch, DateTimeKind.Utc, SQLiteJournalModeEnum.Wal, SQLiteConnectionFlags.Default))
                {
                    string sql = @"select value as headimg from userinfo2 where sid = 'USERINFO_SELFINFO_SMALLIMGURL_STRING'";
                    List<HeadInfo> heads = helper.ExecuteDataList<HeadInfo>(sql);
                    if (heads.Count > 0)
                    {
                        acc.HeadImage = heads[0].headimg;
                    }


                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Load account failed" + ex.Message);
            }
            return acc;
        }

        class HeadInfo
        {
            [System.Reflection.Obfuscation(ApplyToMembers = true)]
            public string headimg;
        }

    }

}
