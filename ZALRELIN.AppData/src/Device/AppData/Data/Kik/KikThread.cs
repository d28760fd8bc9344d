/*
 * Wraps one Kik chat record as a message thread and owns the list of its message items. Id and
 * last message id come from the record. The thread loader sets BinId, and the message loader later
 * uses it to fetch this chat's messages.
 */
using System;

using ZALRELIN.Common;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Kik
{
    public class KikThread : BaseMsgThread<BaseKikChatRecord>, IKikThread
    {
        #region Fields
        KikManager owner;
        KikMsgItemList items;
        #endregion

        #region Constructors

        public KikThread(KikManager owner, BaseKikChatRecord record)
            :base(record)
        {
            this.owner = owner;
            this.items = new KikMsgItemList(this);
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Disposes the message list and drops the manager reference; Items and Owner return null
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            if (items != null)
            {
                items.Dispose();
                items = null;
            }

            owner = null;
        }

        #endregion

        #region IKikThread

        public int Id
        {
            get { return this.Record.id; }
        }

        #endregion

        #region IMessageThread
        public int LastMsgId
        {
            get { return this.Record.lastmsgid; }
        }

        public KikMsgItemList Items
        {
            get { return items; }
        }

        IMsgItemList IMsgThread.Items
        {
            get { return Items; }
        }
        #endregion

        internal KikManager Owner
        {
            get { return owner; }
        }

        internal KikMsgItemList InnerItems
        {
            get { return items; }
        }

        /// <summary>
        /// Key passed to the database's GetMessages call when this thread's messages are loaded.
        /// </summary>
        internal string BinId
        {
            get;
            set;
        }
    }
}
