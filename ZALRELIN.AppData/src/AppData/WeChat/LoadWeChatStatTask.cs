using ZALRELIN.Device;
namespace ZALRELIN.AppData.WeChat
{
    /// <summary>
    /// Refreshes only the thread list's total message count from the message database.
    /// </summary>
    internal sealed class LoadWeChatStatTask : AsyncTask
    {
        private Data.WeChatThreadList owner;
        private bool forceReload;

        public LoadWeChatStatTask(Data.WeChatThreadList owner, bool forceReload, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = owner;
            this.forceReload = forceReload;
        }

        protected override bool OnWork(object workUserState)
        {
            bool success = false;

            var loadWeChatDBtask = new LoadWeChatDBTask(owner.Owner, forceReload, owner.Owner.AccountDir, null, null);
            if (base.ExecuteTask(loadWeChatDBtask))
            {
                success = this.LoadWeChatCount(loadWeChatDBtask.WeChatRootPath, loadWeChatDBtask.WeChatMsgDBPath, loadWeChatDBtask.WeChatThreadDBPath, loadWeChatDBtask.WeChatContactPath, owner.Owner.AccountDir);
            }
            return success;
        }

        private bool LoadWeChatCount(string wechatRootPath, string wechatmsgDBPath, string wechatchatDBPath, string wechatcontactPath, string accountdir)
        {
            bool success = false;
            // The final false argument is passed the same way in all callers that open the message
            // database.
            using (var wechatDB = WeChatUtils.GetWeChatDB(wechatmsgDBPath, wechatchatDBPath, wechatcontactPath, accountdir, false))
            {
                if (wechatDB.Exists)
                {
                    int tmpcount = wechatDB.GetWeChatMsgTotalCount();
                    ZALRELIN.Device.App.StatItem statItem = this.owner.StatItem;
                    statItem.Count = tmpcount;
                    statItem.IsDirtied = false;
                    success = true;
                }
            }
            return success;
        }
    }
}
