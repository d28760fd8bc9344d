/*
 * Holds WeChat messages, either for one thread or for a whole manager, and LoadAllMsg tells which.
 * Add creates a message whose local id comes from the thread's IncLocalId. It also stamps the
 * message with an increasing autoid, which TimeComparer uses to break ties between equal times.
 * Find looks up a message by server id, and Dispose disposes each message.
 */
using System;

using ZALRELIN.AppData.WeChat;
using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.Data
{
    /// <summary>
    /// 微信消息集合
    /// </summary>
    internal class WeChatMsgItemList : DataItemList<WeChatMsgItem, ZALRELIN.Device.SocialApp.ISocialAppWeChatMsgItem>,
        ZALRELIN.Device.SocialApp.ISocialAppWeChatMsgItemList
    {
        private WeChatManager smsManager;
        private WeChatThread owner;
        SyncState syncState;
        /// <summary>
        /// Counter for autoid, pre-incremented in Add, so the first message added gets 1.
        /// </summary>
        int autoId;
        bool isLoadAll;

        /// <summary>
        /// Thread-based list: the manager is taken from the thread's owner, and LoadAllMsg is
        /// false.
        /// </summary>
        internal WeChatMsgItemList(WeChatThread thread)
        {
            owner = thread;
            smsManager = thread.Owner;
            isLoadAll = false;

            owner = thread;
        }
        /// <summary>
        /// Manager-wide list: owner stays null here. Add calls owner.IncLocalId, so Add needs a
        /// list created with the thread constructor.
        /// </summary>
        internal WeChatMsgItemList(WeChatManager smsManager)
        {
            this.smsManager = smsManager;
            isLoadAll = true;
        }

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            return null;
        }


        #region ISocialAppWeChatMsgItemList 成员

        ISocialAppWeChatMsgItem ISocialAppWeChatMsgItemList.Find(long servierid)
        {
            return Find(servierid);
        }

        #endregion

        /// <summary>
        /// Linear scan that returns the first message with the given ServerId, or null if none has
        /// it.
        /// </summary>
        public WeChatMsgItem Find(long servierid)
        {
            foreach (WeChatMsgItem item in this)
            {
                if (item.ServerId == servierid)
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

        /// <summary>
        /// Orders messages by MsgTime, then by autoid when the times are equal. For example, two
        /// messages both timed 10:00:00 with autoids 3 and 5 sort 3 first, matching the order they
        /// were added.
        /// </summary>
        private int TimeComparer(WeChatMsgItem a, WeChatMsgItem b)
        {
            int comparered = a.MsgTime.CompareTo(b.MsgTime);
            if (comparered == 0)
                comparered = a.autoid.CompareTo(b.autoid);
            return comparered;
        }

        /// <summary>
        /// The local id is taken from owner.IncLocalId() rather than from the localid argument.
        /// </summary>
        public WeChatMsgItem Add(string chatid, int tableid, int localid, long servierid, DateTime modifytime, string msg, int status, int type, int des, string sender)
        {
            WeChatMsgItem item = new WeChatMsgItem(owner, chatid, tableid, owner.IncLocalId(), servierid, modifytime, msg, status, type, des, sender);
            // Stamps the message with the next counter value, so insertion order can break ties
            // between equal times.
            item.autoid = ++autoId;
            Add(item);
            return item;
        }

        #region ISocialAppWeChatMsgItemList 成员


        ISocialAppWeChatMsgItem ISocialAppWeChatMsgItemList.Add(string chatid, int tableid, int localid, long servierid, DateTime modifytime, string msg, int status, int type, int des, string sender)
        {
            return Add(chatid, tableid, localid, servierid, modifytime, msg, status, type, des, sender);
        }

        #endregion


        public SyncState SyncState
        {
            get { return syncState; }
            internal set { syncState = value; }
        }

        public WeChatThread Owner
        {
            get { return owner; }
        }


        public bool LoadAllMsg
        {
            get { return isLoadAll; }
        }


        /// <summary>
        /// Enumeration errors are caught and written to Trace.
        /// </summary>
        public void Dispose()
        {
            try
            {
                foreach (WeChatMsgItem item in this)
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
