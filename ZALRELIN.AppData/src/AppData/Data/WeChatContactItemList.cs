/*
 * Holds the contacts of a WeChatManager. Load starts a LoadWeChatContactListTask over this list
 * and returns it already running. Contacts are added from an existing record, from just a user
 * name and alias, or from a full set of values, and each new contact is bound to the manager. Find
 * returns the first contact whose user name or WeChat id matches, ignoring case. The sync members
 * report Base and Add methods and plain Sync support.
 */
using System;

using ZALRELIN.AppData.WeChat;
using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.Data
{
    /// <summary>
    /// 微信联系人集合
    /// </summary>
    internal class WeChatContactItemList : DataItemList<WeChatContactItem, ZALRELIN.Device.SocialApp.ISocialAppWeChatContactItem>,
        ZALRELIN.Device.SocialApp.ISocialAppWeChatContactItemList
    {
        WeChatManager wechatManager;
        SyncState syncState;
        int autoId;
        /// <summary>
        /// Set to true by the constructor and exposed as LoadAllMsg.
        /// </summary>
        bool isLoadAll;

        internal WeChatContactItemList(WeChatManager manager)
        {
            wechatManager = manager;
            isLoadAll = true;
        }

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            // The task receives false here, whereas the attachment list passes true to its own
            // load task.
            LoadWeChatContactListTask task = new LoadWeChatContactListTask(this, false, callback, userState);
            task.Start();
            return task;
        }


        #region ISocialAppWeChatContactItemList 成员

        /// <summary>
        /// The single string is tried both as a user name and as a WeChat id, so a match on either
        /// field is returned.
        /// </summary>
        ISocialAppWeChatContactItem ISocialAppWeChatContactItemList.Find(string userName)
        {
            return Find(userName, userName);
        }

        #endregion

        /// <summary>
        /// Linear scan that returns the first match, or null. Each scanned item needs a non-null
        /// UserName, and also a non-null WeChatId unless its UserName matched, or Equals throws
        /// NullReferenceException.
        /// </summary>
        public WeChatContactItem Find(string userName, string wechatid)
        {
            foreach (WeChatContactItem item in this)
            {
                if (item.UserName.Equals(userName, StringComparison.InvariantCultureIgnoreCase) || item.WeChatId.Equals(wechatid, StringComparison.InvariantCultureIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        protected override void OnItemChanged(DataItemChangeEventArgs e)
        {
            base.OnItemChanged(e);

        }

        /// <summary>
        /// Forwards with no per-item callback.
        /// </summary>
        public IAsyncTask Save(SyncCompletedHandler callback, object userState)
        {
            return Save(callback, null, userState);
        }

        public IAsyncTask Save(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback,
            object userState)
        {
            return GetSaveTask(completed, itemCallback, userState);
        }

        internal AsyncTask GetSaveTask(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCallback,
            object userState)
        {
            return null;
        }

        public WeChatContactItem Add(BaseWeChatContactRecord record)
        {
            WeChatContactItem item = new WeChatContactItem(wechatManager, record);
            base.Add(item);
            return item;
        }
        /// <summary>
        /// Builds a minimal record that sets only the user name and alias, leaving every other
        /// field at its default.
        /// </summary>
        public WeChatContactItem Add(string username, string alias)
        {
            BaseWeChatContactRecord record = new BaseWeChatContactRecord();
            record.username = username;
            record.alias = alias;
            WeChatContactItem item = new WeChatContactItem(wechatManager, record);
            base.Add(item);
            return item;
        }
        public WeChatContactItem Add(string wechatid, string userName, int type, int flag, string encodename, byte[] contactlocal, byte[] contactother, byte[] contactremark, byte[] headimage, byte[] profile, byte[] social, byte[] chatroom, byte[] brand)
        {
            WeChatContactItem item = new WeChatContactItem(wechatManager, wechatid, userName, type, flag, encodename, contactlocal, contactother, contactremark, headimage, profile, social, chatroom, brand);
            base.Add(item);
            return item;
        }


        #region ISocialAppWeChatContactItemList 成员


        ISocialAppWeChatContactItem ISocialAppWeChatContactItemList.Add(string wechatid, string userName, int type, int flag, string encodename, byte[] contactlocal, byte[] contactother, byte[] contactremark, byte[] headimage, byte[] profile, byte[] social, byte[] chatroom, byte[] brand)
        {
            return Add(wechatid, userName, type, flag, encodename, contactlocal, contactother, contactremark, headimage, profile, social, chatroom, brand);
        }

        #endregion


        #region IMobileListSync 成员

        /// <summary>
        /// Reports the Base and Add flags combined.
        /// </summary>
        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.Base | MobileSyncMethods.Add; }
        }

        public SyncState SyncState
        {
            get { return syncState; }
            internal set { syncState = value; }
        }

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Sync; }
        }

        #endregion
        public WeChatManager Owner
        {
            get { return wechatManager; }
        }

        public bool LoadAllMsg
        {
            get { return isLoadAll; }
        }


        /// <summary>
        /// Each contact swallows its own Dispose errors, so only a failure in enumeration is
        /// written to Trace.
        /// </summary>
        public void Dispose()
        {
            try
            {
                foreach (WeChatContactItem item in this)
                {
                    item.Dispose();
                }
            }
            catch (Exception exp)
            {
                System.Diagnostics.Trace.WriteLine(exp.Message);
            }
        }
    }
}
