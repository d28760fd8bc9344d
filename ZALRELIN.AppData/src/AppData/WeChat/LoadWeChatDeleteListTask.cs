using System.IO;
using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Common;

namespace ZALRELIN.AppData.WeChat
{
    /// <summary>
    /// 读取已经删除的Chat Message。
    /// 失败的话：返回False
    /// </summary>
    internal sealed class LoadWeChatDeleteListTask : AsyncTask
    {
        private Data.WeChatThreadList owner;
        private string deletedmsgpath;
        private bool forceReload;

        public LoadWeChatDeleteListTask(Data.WeChatThreadList owner, bool forceReload, ZALRELIN.Device.SyncCompletedHandler completed, object userState) :
            base(completed, userState)
        {
            this.owner = owner;
            // The list is marked Syncing at construction, before the task runs.
            this.owner.SyncState = ZALRELIN.Device.SyncState.Syncing;
            this.forceReload = forceReload;
        }

        protected override bool OnWork(object workuserstate)
        {
            LoadWeChatDBTask loadWeChatDBtask = new LoadWeChatDBTask(owner.Owner, forceReload, owner.Owner.AccountDir, null, null);

            if (ExecuteTask(loadWeChatDBtask) && !IsCancelled)
            {
                //create deleted datedb
                if (this.owner.Owner.Contacts != null && this.owner.Owner.Contacts.SyncState != ZALRELIN.Device.SyncState.Synced)
                {
                    this.owner.Owner.LoadContactsTask(null, null).WaitDone();
                }
                deletedmsgpath = ZALRELIN.AppData.DeletedData.ScanDeletedData.CreateWeChatMsgDeletedDB(loadWeChatDBtask.WeChatRootPath
                   , loadWeChatDBtask.WeChatMsgDBPath, loadWeChatDBtask.WeChatFtsMessagePath, owner.Owner.AccountDir, loadWeChatDBtask.WeChatContactPath);
                // Contacts are merged before chats, so GetContactAlias can resolve names for
                // recovered threads.
                LoadDeleteContact();
                LoadDeletedChat();
            }
            return true;
        }

        private bool LoadDeleteContact()
        {
            bool ret = false;
            if (string.IsNullOrEmpty(deletedmsgpath) || !File.Exists(deletedmsgpath))
            {
                Loger.WriteLine("Deleted deleted DB path is null", LogLevel.Error);
                return ret;
            }
            try
            {
                using (var contatctsdb = WeChatUtils.GetWeChatDeletedContatct(deletedmsgpath))
                {
                    var items = contatctsdb.GetItems();
                    if (items != null && items.Count > 0)
                    {
                        foreach (var item in items)
                        {
                            var contact = owner.Owner.Contacts.Find(item.username, item.wechatid);
                            if (contact == null)
                            {
                                // Adds the full record, including its deleted flag and level type.
                                owner.Owner.Contacts.Add(item);//可能不存在
                            }
                            else if (contact != null) //添加已有的账号缺少的昵称，这样就仍然显示该deleted contact
                            {
                                //相同名字但可能是另外一个组的，这会它可以这样来更新
                                if (item.leveltype != 4 || string.IsNullOrEmpty(contact.Alias))
                                {
                                    owner.Owner.Contacts.Add(item);//添加相同的名字
                                }
                            }
                        }
                    }
                }
                ret = true;
            }
            catch (System.Exception ex)
            {
                Loger.WriteLine("LoadWeChatDeletedContactTask failed: ", ex);
                ret = false;
            }
            return ret;
        }

        private void LoadDeletedChat()
        {
            if (string.IsNullOrEmpty(deletedmsgpath) || !System.IO.File.Exists(deletedmsgpath))
            {
                Loger.WriteLine("Deleted msgdb path is null", LogLevel.Error);
                return;
            }

            try
            {
                using (IWeChatDeletedDB db = WeChatUtils.GetWeChatDeletedDB(deletedmsgpath))
                {
                    if (db.Exists)
                    {
                        // The thread list's stat count is overwritten here with the deleted
                        // database's total.
                        int stat = db.GetWeChatMsgTotalCount();
                        ZALRELIN.Device.App.StatItem statItem = this.owner.StatItem;
                        statItem.Count = stat;
                        statItem.IsDirtied = false;

                        var chats = db.GetItems();
                        #region non sync
                        // Errors in the search-index contact pass are ignored, so chats still load
                        // when that pass fails.
                        try
                        {
                            var cts = db.GetFtsContacts();
                            if (cts != null && cts.Count > 0)
                            {
                                foreach (var c in cts)
                                {
                                    ///有些Chat被删除后，在Contact中也可能被删除，因此只能查找Fts里面的内容
                                    var contact = owner.Owner.Contacts.Find(c.username, c.username);
                                    if (contact != null)
                                    {
                                        // A matched contact of type 4 gets a separate deleted
                                        // entry rather than having its alias overwritten.
                                        if (contact.Type == 4)///相同的名字
                                        {
                                            BaseWeChatContactRecord tmpcontact = new BaseWeChatContactRecord();
                                            tmpcontact.username = tmpcontact.wechatid = c.username;
                                            tmpcontact.alias = c.alias;
                                            tmpcontact.isdeleted = true;
                                            owner.Owner.Contacts.Add(tmpcontact);
                                        }
                                        else if (string.IsNullOrEmpty(contact.Alias))
                                        {
                                            contact.Alias = c.alias;
                                        }
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(c.username))
                                        {
                                            BaseWeChatContactRecord tmpcontact = new BaseWeChatContactRecord();
                                            tmpcontact.username = tmpcontact.wechatid = c.username;
                                            tmpcontact.alias = c.alias;
                                            tmpcontact.isdeleted = true;
                                            owner.Owner.Contacts.Add(tmpcontact);
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        #endregion
                        foreach (var chat in chats)
                        {
                            if (IsCancelled)
                            {
                                break;
                            }
                            var newThread = new Data.WeChatThread(owner.Owner, chat);
                            // Each recovered chat either becomes a new thread or is merged into an
                            // existing one.
                            AddDeletedThread(newThread, chat.msglist);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Loger.WriteLine("Load deleted wechat failed: " + ex, LogLevel.Error);
            }
        }

        /// <summary>
        /// 自定义增加消息对象
        /// </summary>
        private void AddDeletedThread(Data.WeChatThread newThread, System.Collections.Generic.List<BaseWeChatMsgRecord> msglist)
        {
            try
            {
                ////判断之前有没有。如果有说明已经删除应该把已经存在的删除结论赋值给新的
                var exthread = (Data.WeChatThread)FindThread(newThread.ChatId);
                if (exthread == null) //不存在则完全加入新的
                {
                    if (string.IsNullOrEmpty(newThread.ChatId))
                    {
                        // Chats with no id get a synthetic "Unknown" id built from the chat time,
                        // so they still have a key.
                        newThread.ChatId = "Unknown" + newThread.ChatTime.ToString();
                    }

                    if (string.IsNullOrEmpty(newThread.ChatName))
                    {
                        ////生成基本需要的数据
                        ////设置聊天的名称，需要先读取联系人信息
                        newThread.ChatName = GetContactAlias(newThread.ChatId, false);
                        if (string.IsNullOrEmpty(newThread.ChatName))
                        {
                            newThread.ChatName = newThread.ChatId;
                        }
                    }
                    ///增加相应的对象时下面的Message可能为null
                    foreach (var chatmsg in msglist)
                    {
                        if (IsCancelled)
                        {
                            break;
                        }
                        var newMessage = new Data.WeChatMsgItem(newThread, chatmsg);
                        if (string.IsNullOrEmpty(newMessage.Sender))
                        {
                            // In a one-to-one chat an unknown sender is taken to be the other
                            // party. In group chats it is marked "UnKnown".
                            if (newThread.ThreadType == ZALRELIN.Device.SocialApp.SocialAppWeChatThreadType.Singal)
                            {
                                newMessage.Sender = newThread.ChatId;
                            }
                            else
                            {
                                newMessage.Sender = "UnKnown";
                            }
                        }
                        //设置Sender的名称，来源于联系人名字
                        if (string.IsNullOrEmpty(newMessage.SenderName))
                        {
                            ////设置发送者的联系人姓名，需要先读取联系人
                            newMessage.SenderName = GetContactAlias(newMessage.Sender, true);
                            if (string.IsNullOrEmpty(newMessage.SenderName))
                            {
                                newMessage.SenderName = newMessage.Sender;
                            }
                        }
                        newThread.WeChatMsgItems.ListAdd(newMessage);
                        newMessage.AcceptChanges();
                    }

                    owner.ListAdd(newThread);
                    newThread.AcceptChanges();
                    newThread.WeChatMsgItems.SyncState = ZALRELIN.Device.SyncState.Synced;
                }
                else//如果已经存在则判断并加入删除的对象
                {
                    // Merging into an existing thread marks the whole thread deleted.
                    exthread.IsDeleted = true;//设置已经删除的信息

                    foreach (var chatmsg in msglist)//只放入信息
                    {
                        if (IsCancelled)
                        {
                            break;//如果设置要退出则输出这里面的查找。
                        }
                        //先按时间从小到大的顺序来查找该添加的位置。
                        int pos = -1;
                        for (int idx = 0; idx < exthread.WeChatMsgItems.Count; idx++)
                        {
                            if (chatmsg.modifytime < exthread.WeChatMsgItems[idx].MsgTime)
                            {
                                pos = idx - 1;
                                if (pos >= 0)
                                {
                                    break; //有值则退出
                                }
                                else
                                {
                                    pos = 0;       //没有则赋值为零退出
                                    break;
                                }
                            }
                        }
                        if (pos == -1)
                        {
                            if (exthread.WeChatMsgItems.Count > 0)
                            {
                                pos = exthread.WeChatMsgItems.Count - 1;
                            }
                            else
                            {
                                pos = 0;
                            }
                        }
                        var newMessage = new Data.WeChatMsgItem(exthread, chatmsg);
                        // Merged recovered messages get an empty sender and are not resolved
                        // against contacts.
                        newMessage.Sender = string.Empty;

                        // The message is inserted at pos, which is before the found item, not
                        // after it.
                        exthread.WeChatMsgItems.Insert(pos, newMessage);
                    }
                    exthread.AcceptChanges();
                }
            }
            catch (System.Exception ex)
            {
                Loger.WriteLine("AddDeletedThread failed: " + ex.Message, LogLevel.Error);
            }
        }

        /// <summary>
        /// 查找现有聊天会话中是否存在出入的会话
        /// </summary>
        private ZALRELIN.Device.SocialApp.ISocialAppWeChatThread FindThread(string chatid)
        {
            try
            {
                if (!string.IsNullOrEmpty(chatid) && owner != null)
                {
                    foreach (ZALRELIN.Device.SocialApp.ISocialAppWeChatThread obj in owner)
                    {
                        if (!string.IsNullOrEmpty(obj.ChatId))
                        {
                            // Thread ids are compared ignoring case.
                            if (obj.ChatId.Equals(chatid, System.StringComparison.InvariantCultureIgnoreCase))
                            {
                                return obj;
                            }
                            else if (IsDeletedListChatRoom(obj.ChatId, chatid))
                            {
                                return obj;

                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Loger.WriteLine("FindThread failed: " + ex.Message, LogLevel.Error);
            }
            return null;
        }

        /// <summary>
        /// Two ids match when both contain "@" and the parts before their last "@" are equal
        /// ignoring case. Example: "123@chatroom" and "123@im" match.
        /// </summary>
        private bool IsDeletedListChatRoom(string listchatid, string chatid)
        {
            try
            {
                if (!string.IsNullOrEmpty(chatid) && chatid.Contains("@"))
                {
                    if (!string.IsNullOrEmpty(listchatid) && listchatid.Contains("@"))
                    {
                        int index = chatid.LastIndexOf("@");
                        string str1 = chatid.Substring(0, index);
                        index = listchatid.LastIndexOf("@");
                        string str2 = listchatid.Substring(0, index);
                        if (str1.Equals(str2, System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Loger.WriteLine("FindThread failed: " + ex.Message, LogLevel.Error);
            }
            return false;
        }

        /// <summary>
        /// 获取联系人提示，没有则为空。
        /// </summary>
        private string GetContactAlias(string username, bool ismsg)
        {
            if (owner.Owner.Contacts != null && !string.IsNullOrEmpty(username))
            {
                // For message senders, chat-room ids return an empty alias, so the raw id is shown
                // instead.
                if (ismsg && username.EndsWith("@chatroom"))
                {
                    return string.Empty;
                }
                var match = owner.Owner.Contacts.Find(username, username);
                if (match != null)
                {
                    return match.Alias;
                }
            }
            return string.Empty;
        }
    }
}
