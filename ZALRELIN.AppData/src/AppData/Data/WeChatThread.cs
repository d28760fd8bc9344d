/*
 * Represents one WeChat conversation, wrapping a chat record held by its base class together with
 * the list of messages in it. Changes to that message list feed back into the thread: adding,
 * deleting or clearing marks a Normal thread modified. The thread also carries a local id counter
 * and an insertion number that the thread list uses for ordering. Dispose releases the messages
 * and empties the record's fields.
 */
#region using
using System;
using System.Diagnostics;

using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;

using ZALRELIN.AppData.WeChat;
#endregion

namespace ZALRELIN.AppData.Data
{
	internal class WeChatThread : BaseWeChatMessageThreadItem<BaseWeChatChatRecord>, ISocialAppWeChatThread, IRecoveryDataItem, IMobileAssignable, IDisposable
	{
        #region ctor
        /// <summary>
        /// Wires the message list's change event to this thread so message edits mark it modified;
        /// the second constructor does the same after seeding the base with a record.
        /// </summary>
        internal WeChatThread(WeChatManager owner)
		{
            this.owner = owner;
            this.items = new WeChatMsgItemList(this);
            ((DataItemListInternal)this.items).ItemChanged += new DataItemChangeEventHandler(this.OnSmsItemChanged);            
        }

        internal WeChatThread(WeChatManager owner, BaseWeChatChatRecord record) : base(record)
		{
            this.owner = owner;
            this.items = new WeChatMsgItemList(this);
            ((DataItemListInternal)this.items).ItemChanged += new DataItemChangeEventHandler(this.OnSmsItemChanged);            
        }
        #endregion

        #region Methods
        /// <summary>
        /// Raises maxlocalid to id when larger and never lowers it: with maxlocalid 7,
        /// UpdateLocalId(5) keeps 7 and a following IncLocalId returns 8.
        /// </summary>
        public void UpdateLocalId(int id)
        {
            if (id > maxlocalid)
            {
                maxlocalid = id;
            }
		}

        public int IncLocalId()
        {
            return ++maxlocalid;
        }
        #endregion

        #region IMobileAssignable Members
        /// <summary>
        /// Copies ChatId, StrRes, ByteRes and ChatTime from another thread; a source of any other
        /// type is ignored, and messages are not copied.
        /// </summary>
        public void Assign(object source)
        {
            ISocialAppWeChatThread source3 = source as ISocialAppWeChatThread;
            if (source3 != null)
            {
                this.ChatId = source3.ChatId;
                this.StrRes = source3.StrRes;
                this.ByteRes = source3.ByteRes;
                this.ChatTime = source3.ChatTime;                
            }
        }
        #endregion
		
		#region IDataItemListEvent Handlers
		private void OnSmsItemChanged(object sender, DataItemChangeEventArgs e)
		{
			switch (e.Action)
			{
				case DataItemAction.Add:
				case DataItemAction.Delete:
				case DataItemAction.Clear:
					// Only a thread in the Normal state becomes modified; any other state is left
					// as it is, and list actions other than these three are ignored.
					if (this.ItemState == DataItemState.Normal)
						this.SetModified();
					break;
			}
		}
        #endregion IDataItemListEvent Handlers

        #region IMobileListSync Members
        /// <summary>
        /// Creates and starts a task built from just the callback and state; no message data is
        /// handed to it.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(completed, userState);
            task.Start();
            return task;
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            return GetSaveTask(completed, userState);
        }

        internal AsyncTask GetSaveTask(SyncItemCompletedHandler completed, object userState)
        {
            return null;
        }

        #endregion

        #region Properties
        public WeChatManager Owner
        {
            get { return this.owner; }
        }

        public WeChatMsgItemList WeChatMsgItems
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
        #endregion

        #region Fields
		private WeChatManager owner;
        private WeChatMsgItemList items;
        /// <summary>
        /// Insertion number set by WeChatThreadList.Add, used to break ties between threads with
        /// equal ChatTime.
        /// </summary>
        internal int autoid;
        internal int maxlocalid;
        #endregion

        /// <summary>
        /// Disposes and clears the message list, then nulls the record's fields and the record
        /// itself; an exception from these steps is written to the trace and not rethrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (null != this.items)
                {
                    this.items.Dispose();
                    this.items.Clear();
                    this.items = null;
                }

                if (null != this.Record)
                {
                    this.Record.byres = null;
                    this.Record.chatid = null;
                    this.Record.chatidInfo = null;
                    if (null != this.Record.msglist)
                    {
                        this.Record.msglist.Clear();
                        this.Record.msglist = null;
                    }

                    this.Record.strres = null;
                    this.Record = null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }
    }
}
