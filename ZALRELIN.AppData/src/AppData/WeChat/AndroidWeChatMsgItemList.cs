/*
 * Holds the messages of one chat thread, or of the manager when built through the manager
 * constructor, and implements ISocialAppWeChatMsgItemList. Add is how messages enter the list:
 * each new item takes its LocalId from the owning thread's counter and a sequence number from this
 * list's autoId, and is then appended. Find looks messages up by server id. The owning thread
 * subscribes to ItemChanged so that changes here mark the thread as modified.
 */
namespace ZALRELIN.AppData.WeChat
{
    using System;
    using System.Collections.Generic;
    using ZALRELIN.AppData.Data;
    using ZALRELIN.Device;
    using ZALRELIN.Device.App;
    using ZALRELIN.Device.SocialApp;

    internal class AndroidWeChatMsgItemList :
        DataItemList<AndroidWeChatMsgItem, ISocialAppWeChatMsgItem>, ISocialAppWeChatMsgItemList
    {
        private AndroidWeChatManager smsManager;
        private AndroidWeChatThread owner;
        private SyncState syncState;
        private int autoId;
        private bool isLoadAll;

        /// <summary>
        /// Inherits the manager from the thread. isLoadAll is false because the list holds a single
        /// thread's messages.
        /// </summary>
        internal AndroidWeChatMsgItemList(AndroidWeChatThread thread)
        {
            this.owner = thread;
            this.smsManager = thread.Owner;
            this.isLoadAll = false;
        }

        /// <summary>
        /// owner stays null here, and Add reads the next local id from owner. Adding messages
        /// therefore requires the thread constructor.
        /// </summary>
        internal AndroidWeChatMsgItemList(AndroidWeChatManager smsManager)
        {
            this.smsManager = smsManager;
            isLoadAll = true;
        }

        #region IMobileListSync Members

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            return null;
        }
        #endregion

        #region ISmsMessageDataItemList Members
        ISocialAppWeChatMsgItem ISocialAppWeChatMsgItemList.Find(long servierid)
        {
            return this.Find(servierid);
        }

        /// <summary>
        /// Linear scan that returns the first message with an equal ServerId, or null when none
        /// matches.
        /// </summary>
        public AndroidWeChatMsgItem Find(long servierid)
        {
            using (IEnumerator<ISocialAppWeChatMsgItem> e = this.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    AndroidWeChatMsgItem item = (AndroidWeChatMsgItem)e.Current;
                    if (item.ServerId == servierid)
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
        public ZALRELIN.Device.SyncState SyncState
        {
            get { return syncState; }
            internal set { syncState = value; }
        }

        /// <summary>
        /// Orders by MsgTime and breaks ties by autoid, so messages with the same time keep the
        /// order in which they were added. For example, equal times with autoid 3 and 5 give a
        /// negative result, which puts 3 first.
        /// </summary>
        private int TimeComparer(WeChatMsgItem a, WeChatMsgItem b)
        {
            int result = a.MsgTime.CompareTo(b.MsgTime);
            if (result == 0)
                result = a.autoid.CompareTo(b.autoid);
            return result;
        }

        #region ISmsMessageDataItemList Members


        public AndroidWeChatMsgItem Add(string chatid, int tableid, int localid, long servierid, DateTime modifytime, string msg, int status, int type, int des, string sender)
        {
            // The localid argument is ignored. The item's LocalId comes from the thread counter,
            // one above the highest id it has seen.
            AndroidWeChatMsgItem item = new AndroidWeChatMsgItem(owner, chatid, tableid, owner.IncLocalId(), servierid, modifytime, msg, status, type, des, sender);
            // Pre-increment, so the first message added gets 1 and the next gets 2. The counter
            // belongs to this list and never goes down, so removed messages leave gaps.
            item.autoid = ++this.autoId;
            base.Add(item);

            return item;
        }

        ISocialAppWeChatMsgItem ISocialAppWeChatMsgItemList.Add(string chatid, int tableid, int localid, long servierid, DateTime modifytime, string msg, int status, int type, int des, string sender)
        {
            return this.Add(chatid, tableid, localid, servierid, modifytime, msg, status, type, des, sender);
        }
        #endregion
        public AndroidWeChatThread Owner
        {
            get
            {
                return this.owner;
            }
        }

        public bool LoadAllMsg
        {
            get
            {
                return isLoadAll;
            }
        }

        /// <summary>
        /// Disposes the items but leaves them in the list; the thread's Dispose clears the list
        /// afterwards. The first exception ends the loop and is written to Trace.
        /// </summary>
        public void Dispose()
        {
            try
            {
                foreach (AndroidWeChatMsgItem item in this)
                {
                    item.Dispose();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }
    }
}
