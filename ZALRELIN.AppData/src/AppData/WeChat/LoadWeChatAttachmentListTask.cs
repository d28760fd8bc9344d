using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Common;
using System;
using ZALRELIN.AppData.Common;
using System.IO;

namespace ZALRELIN.AppData.WeChat
{
    /// <summary>
    /// Loads the attachments for one message's thread owner data into the attachment list.
    /// </summary>
    internal sealed class LoadWeChatAttachmentListTask : AsyncTask
    {

        private Data.WeChatAttachmentList owner;
        private bool forceReload;
        public LoadWeChatAttachmentListTask(Data.WeChatAttachmentList owner, bool forceReload, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = owner;
            this.forceReload = forceReload;
            this.owner.SyncState = ZALRELIN.Device.SyncState.Syncing;
        }

        protected override bool OnWork(object workUserState)
        {
            bool success = false;

            var owndata = this.owner.SmsItem.Thread.Owner;

            if (this.owner.SyncState == ZALRELIN.Device.SyncState.Synced)
            {
                //目的应该缩短这种速度，避免每个联系人的读取：
                return true;
            }
            owner.ListClear();
            LoadWeChatDBTask loadWeChatDBtask = new LoadWeChatDBTask(owndata, forceReload, owndata.AccountDir, null, null);
            if (ExecuteTask(loadWeChatDBtask))
            {
                success = LoadWeChatAttachments(loadWeChatDBtask.WeChatRootPath, loadWeChatDBtask.WeChatMsgDBPath, loadWeChatDBtask.WeChatThreadDBPath, loadWeChatDBtask.WeChatContactPath, loadWeChatDBtask.AccountHeadImage, owndata.AccountDir);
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

        private bool LoadWeChatAttachments(string wechatRootPath, string wechatmsgDBPath, string wechatchatDBPath, string contactdbpath, string ownerimage, string accdir)
        {
            bool success = false;

            using (var IMessage = WeChatUtils.GetWeChatDB(wechatmsgDBPath, wechatchatDBPath, contactdbpath, accdir, false))
            {
                if (IMessage.Exists)
                {
                    foreach (var record in IMessage.GetAttachments())
                    {
                        var wechattach = new Data.WeChatAttachment(this.owner.SmsItem, record);

                        // These paths are joined under a folder named after the domain instead of
                        // going through GetLocalPath as the thread loader does. Empty device paths
                        // are not skipped here.
                        wechattach.LocalPath = UnixPath.Combine(wechatRootPath, "AppDomain-com.tencent.xin",
                            BackupHelper.GetBackupFileName("AppDomain-com.tencent.xin", record.devfilepath));
                        wechattach.Thumbpath = UnixPath.Combine(wechatRootPath, "AppDomain-com.tencent.xin",
                            BackupHelper.GetBackupFileName("AppDomain-com.tencent.xin", record.devthumbpath));
                        owner.ListAdd(wechattach);
                        wechattach.AcceptChanges();
                    }
                    success = true;
                }
            }
            return success;
        }
    }
}
