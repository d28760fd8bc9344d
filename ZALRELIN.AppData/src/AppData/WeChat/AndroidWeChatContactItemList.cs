/*
 * Holds the contact items of one manager and implements ISocialAppWeChatContactItemList on top of
 * DataItemList. Load starts an AndroidLoadWeChatContactListTask that is given this list. Add
 * builds items from raw column values and appends them, and Find looks them up by WeChat id. The
 * explicit interface members forward to the typed public ones, so both views work on the same
 * items.
 */
namespace ZALRELIN.AppData.WeChat
{
    using System;
    using System.Collections.Generic;
    using ZALRELIN.AppData.Data;
    using ZALRELIN.Device;
    using ZALRELIN.Device.App;
    using ZALRELIN.Device.SocialApp;

    internal class AndroidWeChatContactItemList
        : DataItemList<AndroidWeChatContactItem, ISocialAppWeChatContactItem>, ISocialAppWeChatContactItemList
    {
        private AndroidWeChatManager AndroidWeChatManager;
        /// <summary>
        /// Backs SyncState, which only code inside the assembly can set.
        /// </summary>
        private SyncState syncState;
        private int autoId;
        /// <summary>
        /// Set to true in the constructor and exposed as LoadAllMsg.
        /// </summary>
        private bool isLoadAll;

        internal AndroidWeChatContactItemList(AndroidWeChatManager manager)
        {
            this.AndroidWeChatManager = manager;
            isLoadAll = true;
        }

        #region IMobileListSync Members

        /// <summary>
        /// The task receives this list and false, and is started before it is returned, so the
        /// caller gets a task that is already running.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            AndroidLoadWeChatContactListTask task = new AndroidLoadWeChatContactListTask(this, false, callback, userState);
            task.Start();
             return task;
        }
        #endregion

        #region ISmsMessageDataItemList Members
        ISocialAppWeChatContactItem ISocialAppWeChatContactItemList.Find(string userName)
        {
            return this.Find(userName);
        }

        /// <summary>
        /// Does a linear scan and returns the first item whose WeChatId equals the argument under
        /// an invariant, case-insensitive comparison. Items with a null WeChatId are skipped, and
        /// null is returned when nothing matches. For example, "wxid_ABC" finds an item stored as
        /// "wxid_abc". The parameter is matched against WeChatId, not UserName.
        /// </summary>
        public AndroidWeChatContactItem Find(string userName)
        {
            using (IEnumerator<ISocialAppWeChatContactItem> e = this.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    AndroidWeChatContactItem item = (AndroidWeChatContactItem)e.Current;
                    if ((item.WeChatId!=null)&&(item.WeChatId.Equals(userName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        protected override void OnItemChanged(DataItemChangeEventArgs e)
        {
           
            base.OnItemChanged(e);
        }

        #region IMobileWriteSync Members
        /// <summary>
        /// Passes null for the per-item callback.
        /// </summary>
        public IAsyncTask Save(SyncCompletedHandler callback, object userState)
        {
            return Save(callback, null, userState);
        }

        public IAsyncTask Save(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback, object userState)
        {
            return GetSaveTask(completed, itemCallback, userState);
        }

        #endregion
        #endregion

        internal AsyncTask GetSaveTask(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCallback, object userState)
        {
            return null;
        }
        #region ISocialAppWeChatContactItemList Members

        /// <summary>
        /// There is no duplicate check: adding the same wechatid twice creates two items, and Find
        /// returns whichever comes first in the list. The new item is returned so the caller can
        /// keep working with it.
        /// </summary>
        public AndroidWeChatContactItem Add(string wechatid, string userName, int type, int flag, string encodename, byte[] contactlocal, byte[] contactother, byte[] contactremark, byte[] headimage, byte[] profile, byte[] social, byte[] chatroom, byte[] brand)
        {
            AndroidWeChatContactItem item = new AndroidWeChatContactItem(this.AndroidWeChatManager, wechatid, userName, type, flag, encodename, contactlocal, contactother, contactremark, headimage, profile, social, chatroom, brand);           
            base.Add(item);

            return item;
        }

        ISocialAppWeChatContactItem ISocialAppWeChatContactItemList.Add(string wechatid, string userName, int type, int flag, string encodename,
            byte[] contactlocal, byte[] contactother, byte[] contactremark, byte[] headimage, byte[] profile, byte[] social,
            byte[] chatroom, byte[] brand)
        {
            return this.Add(wechatid, userName, type, flag, encodename, contactlocal, contactother, contactremark, headimage, profile, social, chatroom, brand);
        }
        #endregion

        #region IMobileSync Members

        /// <summary>
        /// Advertises Load, Save and Merge, while SyncSupports below reports only Save.
        /// </summary>
        public MobileSyncMethods SupportSyncMethods
        {
            get
            {
                return MobileSyncMethods.Load | MobileSyncMethods.Save | MobileSyncMethods.Merge;
            }
        }

        public SyncState SyncState
        {
            get { return syncState; }
            internal set { syncState = value; }
        }

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Save; }
        }
        #endregion

        public AndroidWeChatManager Owner
        {
            get
            {
                return this.AndroidWeChatManager;
            }
        }

        public bool LoadAllMsg
        {
            get
            {
                return isLoadAll;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// The first exception ends the loop and is written to Trace, so the items after it are not
        /// disposed. The items stay in the list after this call.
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
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }
	    #endregion
    }
}
