/*
 * Represents one chat, wrapping a BaseWeChatChatRecord and owning an AndroidWeChatMsgItemList that
 * it creates with itself as owner. It subscribes to that list's ItemChanged, so adding, removing
 * or updating a message marks the thread as modified once it is complete. It also keeps the
 * maxlocalid counter that the message list's Add draws on: UpdateLocalId raises it to the highest
 * id seen, and IncLocalId hands out the next one.
 */
namespace ZALRELIN.AppData.WeChat
{
    using System;
    using ZALRELIN.Device;
    using ZALRELIN.Device.App;
    using ZALRELIN.Device.SocialApp;

    internal class AndroidWeChatThread : BaseWeChatMessageThreadItem<BaseWeChatChatRecord>, ISocialAppWeChatThread
    {
        private AndroidWeChatManager owner;
        private AndroidWeChatMsgItemList items;
        internal int autoid;
        /// <summary>
        /// Starts at 0 and only grows, through UpdateLocalId and IncLocalId.
        /// </summary>
        internal int maxlocalid;

        #region SmsMessageThreadItem Construction
        internal AndroidWeChatThread(AndroidWeChatManager owner)
        {
            this.owner = owner;
            this.items = new AndroidWeChatMsgItemList(this);
            this.items.ItemChanged += new DataItemChangeEventHandler(OnSmsItemChanged);
        }

        internal AndroidWeChatThread(AndroidWeChatManager owner, BaseWeChatChatRecord record)
            : base(record)
        {
            this.owner = owner;
            this.items = new AndroidWeChatMsgItemList(this);
            this.items.ItemChanged += new DataItemChangeEventHandler(OnSmsItemChanged);
        }
        #endregion

        /// <summary>
        /// Only ever raises the value. With maxlocalid at 7, a call with 5 leaves it at 7 and a
        /// call with 9 sets it to 9. Ids of existing messages must be reported here before Add
        /// runs, so that ids from IncLocalId come out above them.
        /// </summary>
        public void UpdateLocalId(int id)
        {
            if (id > maxlocalid)
            {
                maxlocalid = id;
            }
        }

        /// <summary>
        /// Increments first and then returns the value, so with maxlocalid at 9 this returns 10 and
        /// leaves the counter at 10.
        /// </summary>
        public int IncLocalId()
        {
            maxlocalid++;
            return maxlocalid;
        }

        /// <summary>
        /// Copies only ChatId, StrRes, ByteRes and ChatTime; the message list is not copied.
        /// </summary>
        public void Assign(object source)
        {
            ISocialAppWeChatThread item = source as ISocialAppWeChatThread;
            if (item != null)
            {
                ChatId = item.ChatId;
                StrRes = item.StrRes;
                ByteRes = item.ByteRes;
                ChatTime = item.ChatTime;
            }
        }

        /// <summary>
        /// Added, Removed and Updated are handled alike. The thread is marked modified only when
        /// its ItemState is Complete, so changes while it is in any other state leave it as it is.
        /// </summary>
        private void OnSmsItemChanged(object sender, DataItemChangeEventArgs e)
        {
            switch (e.Action)
            {
                case DataItemAction.Added:
                case DataItemAction.Removed:
                case DataItemAction.Updated:
                    if (this.ItemState == DataItemState.Complete)
                    {
                        this.SetModified();
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts an AsyncTask built only from the callback and user state, and returns it already
        /// running.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(completed, userState);
            task.Start();
            return task;
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            return null;
        }
        internal AsyncTask GetSaveTask(SyncItemCompletedHandler completed, object userState)
        {
            return null;
        }

        public AndroidWeChatManager Owner
        {
            get
            {
                return this.owner;
            }
        }

        public AndroidWeChatMsgItemList WeChatMsgItems
        {
            get
            {
                return this.items;
            }
        }

        ISocialAppWeChatMsgItemList ISocialAppWeChatThread.WeChatMsgItems
        {
            get
            {
                return this.items;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// The message items are disposed first, then cleared from the list, and then the list is
        /// dropped, after which the record's references and its msglist are cleared before Record
        /// itself is released. Any exception is written to Trace. The null checks make a second
        /// call do nothing.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this.items != null)
                {
                    this.items.Dispose();
                    this.items.Clear();
                    this.items = null;
                }
                if (Record != null)
                {
                    Record.byres = null;

                    Record.chatid = null;
                    Record.chatidInfo = null;

                    if (Record.msglist != null)
                    {
                        Record.msglist.Clear();
                        Record.msglist = null;
                    }

                    Record.strres = null;
                    Record = null;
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
