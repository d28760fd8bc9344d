/*
 * Wraps one WhatsApp chat record, links it to its manager and owns a message list bound to this
 * thread. ContactId, ContactName, LastMsgId and Id read straight from the record. Dispose and the
 * finalizer clear the record's fields, drop the record and clear the message list, so those
 * properties fail with NullReferenceException afterwards.
 */
using System;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.AppData.Common;

namespace ZALRELIN.Device.AppData.Data.WhatsApp
{
    public class WhatsAppThread : BaseMsgThread<BaseWhatsappMsgThreadRecord>, IWhatsappThread
    {
        private WhatsAppManager owner;
        private WhatsAppMsgItemList items;

        /// <summary>
        /// Exposed through LoadTask for other code to store a running load; nothing in this class
        /// sets it.
        /// </summary>
        private IAsyncTask loadTask;
      


        /// <summary>
        /// owner must be assigned before the item list is created, because the list's constructor
        /// reads Owner from this thread to find its manager.
        /// </summary>
        public WhatsAppThread(WhatsAppManager owner, BaseWhatsappMsgThreadRecord record) : base(record)
        {
            this.owner = owner;
            items = new WhatsAppMsgItemList(this);
        }

        ~WhatsAppThread()
        {
            Disposing(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Disposing(true);
        }

        /// <summary>
        /// Clears several record fields before releasing the record, then empties and drops the
        /// item list; both steps check for null, so a second call does nothing.
        /// </summary>
        private void Disposing(bool dispose)
        {
            if (this.Record != null)
            {
                this.Record.chatIcon = null;
                this.Record.chatName = null;
                this.Record.contactuid = null;
                this.Record.contactwhatsappid = null;
                this.Record.numberInfos = null;
                this.Record.snippet = null;
                this.Record = null;
            }
            if (items != null)
            {
                items.Clear();
                items = null;
            }
        }

        #endregion

        #region IWhatsappThread Members

        public string ContactId
        {
            get { return this.Record.contactuid; }
        }

        public string ContactName
        {
            get { return this.Record.chatName; }
        }

        public int LastMsgId
        {
            get { return this.Record.lastmsgid; }
        }

        public int Id
        {
            get { return this.Record.id; }
        }

        public long AttachmentTotalSize
        {
            // Set only internally; it stays 0 until some loader assigns it.
            get;
            internal set;
        }

        #endregion

        #region IMsgThread Members

        public WhatsAppMsgItemList Items
        {
            get { return items; }
        }
        /// <summary>
        /// Explicit interface view that returns the same list instance as Items.
        /// </summary>
        IMsgItemList IMsgThread.Items
        {
            get { return this.items; }
        }

        #endregion

        
        internal WhatsAppManager Owner
        {
            get { return owner; }
        }

        internal IAsyncTask LoadTask
        {
            get { return loadTask; }
            set { loadTask = value; }
        }
    }
}
