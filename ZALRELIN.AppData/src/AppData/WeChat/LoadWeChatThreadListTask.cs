using System.IO;
using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Common;
using ZALRELIN.AppData.Common;
using ZALRELIN.Serialization;
using System;
using ZALRELIN.Data.WeChat;
using System.Xml;


namespace ZALRELIN.AppData.WeChat
{
    /// <summary>
    /// 读取WeChat具体实现。
    /// 失败的话：返回False
    /// </summary>
    internal sealed class LoadWeChatThreadListTask : AsyncTask
    {
        private Data.WeChatThreadList owner;
        private bool forceReload;
        private bool bLoadDelted;

        public LoadWeChatThreadListTask(Data.WeChatThreadList owner, bool forceReload, SyncCompletedHandler completed, object userState, bool bLoadDelted = false) :
            base(completed, userState)
        {
            this.owner = owner;
            this.forceReload = forceReload;
            this.owner.SyncState = ZALRELIN.Device.SyncState.Syncing;
            this.bLoadDelted = bLoadDelted;
        }

        protected override bool OnWork(object workUserState)
        {
            bool success = false;

            if (this.owner.SyncState == ZALRELIN.Device.SyncState.Synced)
            {
                //目的应该缩短这种速度，避免每个联系人的读取：
                return true;
            }
            owner.ListClear();
            LoadWeChatDBTask loadWeChatDBtask = new LoadWeChatDBTask(owner.Owner, forceReload, owner.Owner.AccountDir, null, null);

            if (ExecuteTask(loadWeChatDBtask))
            {
                success = LoadWeChat(loadWeChatDBtask.WeChatMsgDBPath, loadWeChatDBtask.WeChatThreadDBPath, loadWeChatDBtask.WeChatContactPath, loadWeChatDBtask.AccountHeadImage, owner.Owner.AccountDir);

                if (this.bLoadDelted && !IsCancelled)
                {
                    // Deleted chats are merged only after the normal threads are in the list, so
                    // FindThread can match them. The nested task sets the list back to Syncing
                    // until the state below is written.
                    LoadWeChatDeleteListTask deltasks = new LoadWeChatDeleteListTask(this.owner, this.forceReload, null, null);
                    deltasks.Start();
                    ((BaseAsyncTask)deltasks).WaitDone();
                }
            }
			
            if (success)
            {
                owner.SyncState = ZALRELIN.Device.SyncState.Synced;
            }
            else
            {
                owner.SyncState = ZALRELIN.Device.SyncState.Failed;
            }
            return (success && base.OnWork(workUserState));
        }

        private bool LoadWeChat(string wechatmsgDBPath, string wechatchatDBPath, string contactdbpath, string ownerimage, string accdir)
        {
            bool success = false;
            using (var wechatDB = WeChatUtils.GetWeChatDB(wechatmsgDBPath, wechatchatDBPath, contactdbpath, accdir, false))
            {
                if (wechatDB.Exists)
                {
                    int tmpcount = wechatDB.GetWeChatMsgTotalCount();
                    ZALRELIN.Device.App.StatItem statItem = this.owner.StatItem;
                    statItem.Count = tmpcount;
                    statItem.IsDirtied = false;

                    var records = wechatDB.GetItems();
                    int tmpcnt = 0;
                    foreach (var record in records)
                    {
                        if (IsCancelled)
                        {
                            break;
                        }
                        var thread = new Data.WeChatThread(owner.Owner, record);

                        var recordmsgs = record.msglist;
                        int msgcount = recordmsgs.Count;
                        foreach (var recordmsg in recordmsgs)
                        {
                            if (IsCancelled)
                            {
                                break;
                            }

                            var msgitem = new Data.WeChatMsgItem(thread, recordmsg);
                            //未知的情况下采用Owner头像
                            if (!string.IsNullOrEmpty(ownerimage) && string.IsNullOrEmpty(msgitem.Sender) && msgitem.SenderHeadImage == null)
                            {
                                msgitem.SenderHeadImage = new string[1] { ownerimage };
                            }
                            if (recordmsg.attachmentRecord != null)
                            {
                                var wechatatatch = new Data.WeChatAttachment(msgitem, recordmsg.attachmentRecord);
                                if (!string.IsNullOrEmpty(recordmsg.attachmentRecord.devfilepath))
                                {
                                    // Attachment device paths are mapped through the app domain to
                                    // their hashed backup file names.
                                    wechatatatch.LocalPath = BackupHelper.GetLocalPath(owner.Owner.BackupPath,
                                  BackupHelper.GetBackupFileName("AppDomain-com.tencent.xin", recordmsg.attachmentRecord.devfilepath));
                                }
                                if (!string.IsNullOrEmpty(recordmsg.attachmentRecord.devthumbpath))
                                {
                                    wechatatatch.Thumbpath = BackupHelper.GetLocalPath(owner.Owner.BackupPath,
                                        BackupHelper.GetBackupFileName("AppDomain-com.tencent.xin", recordmsg.attachmentRecord.devthumbpath));
                                }
                                msgitem.WeChatAttachments.ListAdd(wechatatatch);
                                wechatatatch.AcceptChanges();
                            }
                            thread.WeChatMsgItems.ListAdd(msgitem);
                            msgitem.AcceptChanges();
                        }
                        owner.ListAdd(thread);
                        thread.AcceptChanges();
                        thread.WeChatMsgItems.SyncState = ZALRELIN.Device.SyncState.Synced;
                        tmpcnt += msgcount;

                    }
                    success = true;

                }
            }
            return success;
        }

        ////具体信息必须在改变了loaded才选择读取。
        private void ReadMessageData(Data.WeChatMsgItem wechatMsgItem)
        {
            ///转换为类型并返回相应的具体信息
            var serializer = new SimpleXmlSerializer();
            var msg = LoadMsgData(wechatMsgItem.Msg);
            Type msgType = null;
            switch (wechatMsgItem.AttachmentType)
            {
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.Image:
                    msgType = typeof(ImageMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.Audio:
                    msgType = typeof(Audio);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.Video:
                    msgType = typeof(VideoMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.Gif:
                    msgType = typeof(GifMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.ContactCard:
                    msgType = typeof(ContactCardMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.Location:
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.RealtimeLocation:
                    msgType = typeof(LocationMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.File:
                    msgType = typeof(FileInfoMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.RedPack:
                    msgType = typeof(RedPackMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.Notice:
                    msgType = typeof(NoticeMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.VideoMsg:
                    msgType = typeof(VideoMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.AudioMsg:
                    msgType = typeof(AudioMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.ForwardVideo:
                    msgType = typeof(ForwardVideoMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.ForwardPublicNews:
                    msgType = typeof(ForwardPublicNewsMessage);
                    break;
                case ZALRELIN.Device.SocialApp.SocialAppWeChatAttachmentType.TransferMoney:
                    msgType = typeof(TransferMoneyMessage);
                    break;
            }

            if (msg != null && msgType != null)
            {
                var resvalue = serializer.Deserialize(msg, msgType);
                wechatMsgItem.Rawdata = (ZALRELIN.Device.DataRecord)(object)resvalue;
            }
        }

        /// <summary>
        /// Returns null for text that is not well-formed XML, or for a null message, because the
        /// exception is swallowed.
        /// </summary>
        private XmlElement LoadMsgData(string msg)
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(msg.Trim());
                return xmldoc.DocumentElement;
            }
            catch (System.Exception)
            {
            }
            return null;
        }
    }
}
