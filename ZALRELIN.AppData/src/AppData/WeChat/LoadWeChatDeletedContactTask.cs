using System.IO;
using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Common;

namespace ZALRELIN.AppData.WeChat
{
    /// <summary>
    /// 读取已经删除的联系人。
    /// 失败的话：返回False
    /// </summary>
    internal sealed class LoadWeChatDeletedContactTask : AsyncTask
    {
        private Data.WeChatThreadList owner;
        private string deletedDBPath;

        public LoadWeChatDeletedContactTask(Data.WeChatThreadList owner, string deletedDBPath, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.owner = owner;
            this.deletedDBPath = deletedDBPath;
        }

        protected override bool OnWork(object userstate)
        {
            if (string.IsNullOrEmpty(deletedDBPath) || !File.Exists(deletedDBPath))
            {
                Loger.WriteLine("Deleted deleted DB path is null", LogLevel.Error);
                return false;
            }
            try
            {
                using (var contactsdb = WeChatUtils.GetWeChatDeletedContatct(deletedDBPath))
                {
                    var items = contactsdb.GetItems();
                    if (items != null && items.Count > 0)
                    {
                        foreach (var item in items)
                        {
                            var contact = owner.Owner.Contacts.Find(item.username, item.wechatid);
                            // A recovered record is added when no match exists, when it is not
                            // level type 4, or when the matched contact has no alias.
                            if (contact == null || item.leveltype != 4 || string.IsNullOrEmpty(contact.Alias))
                            {
                                owner.Owner.Contacts.Add(item);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Loger.WriteLine("LoadWeChatDeletedContactTask failed: ", ex);
                return false;
            }
            return true;
        }
    }
}
