using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Common;
using ZALRELIN.AppData.Common;

namespace ZALRELIN.AppData.WeChat
{
    /// <summary>
    /// 读取WeChat具体实现。
    /// 失败的话：返回False
    /// </summary>
    internal sealed class LoadWeChatContactListTask : AsyncTask
    {
        private Data.WeChatContactItemList owner;
        private bool forceReload;
        public LoadWeChatContactListTask(Data.WeChatContactItemList owner, bool forceReload, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = owner;
            this.forceReload = forceReload;
            this.owner.SyncState = ZALRELIN.Device.SyncState.Syncing;
        }

        protected override bool OnWork(object workUserState)
        {
            bool success = false;

            // The constructor already set Syncing, so this early return is taken only if the state
            // changes before the task runs.
            if (this.owner.SyncState == ZALRELIN.Device.SyncState.Synced)
            {
                //目的应该缩短这种速度，避免每个联系人的读取：
                return true;
            }
            // The list is cleared before loading, so a failed or cancelled load leaves it empty or
            // partly filled.
            owner.ListClear();
            LoadWeChatDBTask loadWeChatDBtask = new LoadWeChatDBTask(owner.Owner, forceReload, owner.Owner.AccountDir, null, null);

            if (ExecuteTask(loadWeChatDBtask) && !IsCancelled)
            {
                Loger.WriteLine("Start LoadWeChatContact", LogLevel.InfoGreen);
                success = LoadWeChatContact(loadWeChatDBtask.WeChatRootPath, loadWeChatDBtask.WeChatContactPath);
            }
            else
            {
                Loger.WriteLine("Can not find WeChatContact db", LogLevel.InfoGreen);
            }

            if (success)
            {
                owner.SyncState = ZALRELIN.Device.SyncState.Synced;
            }
            else
            {
                owner.SyncState = ZALRELIN.Device.SyncState.Failed;
            }
            // The base OnWork runs only when loading succeeded.
            return (success && base.OnWork(workUserState));
        }

        private bool LoadWeChatContact(string wechatRootPath, string wechatcontactDBPath)
        {
            bool success = false;

            try
            {
                using (var wechatDB = WeChatUtils.GetWeChatContatctDB(wechatcontactDBPath, true))
                {
                    if (wechatDB.Exists)
                    {
                        int count = wechatDB.GetWeChatContactsCount();
                        // A cancelled loop still sets success, so a partial list is marked Synced.
                        foreach (var record in wechatDB.GetItems())
                        {
                            if (IsCancelled)
                            {
                                break;
                            }

                            var contactItem = new Data.WeChatContactItem(owner.Owner, record);
                            owner.ListAdd(contactItem);
                            contactItem.AcceptChanges();
                        }
                        success = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Loger.WriteLine("LoadWeChatContact failed: " + ex, LogLevel.Error);
                success = false;
            }
            return success;
        }
    }
}
