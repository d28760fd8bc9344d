/*
 * Wraps a single WhatsApp message record so it can be used through the message-item and data-item
 * interfaces. Almost every message property reads or writes a field of the shared
 * BaseWhatsappMessageRecord through a BaseMsgItemRecord cast, so setters change the record itself
 * and nothing is copied. Each item creates its own attachment list that points back at the item.
 * The item can be built from a WhatsAppThread, taking the thread id from it, or from a bare thread
 * id, in which case Owner stays null. Id and RecoveryState come straight from the record. Dispose
 * nulls the record's text fields and clears the attachment list, so the item cannot be used
 * afterwards.
 */
using System;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.Device.AppData.Data.WhatsApp
{
    public class WhatsAppMsgItem : IWhatsappMsgItem, IIntIdKeyDataItem
    {
        /// <summary>
        /// Null when the thread-id constructor was used.
        /// </summary>
        private WhatsAppThread owner;
        /// <summary>
        /// Shared with whoever supplied it, so setters and Dispose change that same object.
        /// </summary>
        private BaseWhatsappMessageRecord record;
        private WhatsAppAttachmentList attachmentList;
        private int threadId;
        /// <summary>
        /// The thread id is copied from owner.Id once, so a null owner throws
        /// NullReferenceException here.
        /// </summary>
        public WhatsAppMsgItem(WhatsAppThread owner, BaseWhatsappMessageRecord record)
        {
            this.owner = owner;
            this.record = record;
            this.attachmentList = new WhatsAppAttachmentList(this);
            this.threadId = owner.Id;
        }

        /// <summary>
        /// For callers that know only the thread id. Owner returns null for items built this way.
        /// </summary>
        public WhatsAppMsgItem(int threadId, BaseWhatsappMessageRecord record)
        {
            this.record = record;
            this.attachmentList = new WhatsAppAttachmentList(this);
            this.threadId = threadId;
        }

        #region Implementation of IWhatsappMsgItem
        public int ThreadId
        {
            get
            {
                return this.threadId;
            }
        }

        public MsgType MsgType
        {
            // Like the other record-backed properties, this throws NullReferenceException after
            // Dispose, because record is then null.
            get { return ((BaseMsgItemRecord)(this.record)).msgType; }
        }

        public MsgNoticeType NoticeType
        {
            get { return ((BaseMsgItemRecord)(this.record)).noticeType; }
        }

        public string ToName
        {
            get { return ((BaseMsgItemRecord)(this.record)).toname; }
        }

        public string ToNumber
        {
            get { return ((BaseMsgItemRecord)(this.record)).tonumber; }
        }

        /// <summary>
        /// The same list instance is also returned through the explicit IMsgItem.Attachments.
        /// </summary>
        public WhatsAppAttachmentList Attachments
        {
            get { return this.attachmentList; }
        }

        IAttachmentList IMsgItem.Attachments
        {
            get { return this.attachmentList; }
        }

        public string Body
        {
            get { return ((BaseMsgItemRecord)(this.record)).body; }
            // The setter writes into the shared record, so every other holder of that record sees
            // the new body.
            set { ((BaseMsgItemRecord)(this.record)).body = value; }
        }

        public string ContactName
        {
            get  { return ((BaseMsgItemRecord)(this.record)).contactName;}
        }

        public string Number
        {
            get { return ((BaseMsgItemRecord)(this.record)).number; }
            set { ((BaseMsgItemRecord)(this.record)).number = value; }
        }

        public bool IsFromMe
        {
            get { return ((BaseMsgItemRecord)(this.record)).isfromme; }
        }

        public bool Read
        {
            get { return ((BaseMsgItemRecord)(this.record)).read; }
            set { ((BaseMsgItemRecord)(this.record)).read = value; }
        }

        public SmsSendState SendState
        {
            get { return ((BaseMsgItemRecord)(this.record)).sendState; }
            set { ((BaseMsgItemRecord)(this.record)).sendState = value; }
        }

        public DateTime Time
        {
            get { return ((BaseMsgItemRecord)(this.record)).time; }
            set { ((BaseMsgItemRecord)(this.record)).time = value; }
        }

        public BaseWhatsappMessageRecord Record
        {
            get { return this.record; }
        }

        #endregion

        #region IDataItem Members

        /// <summary>
        /// OriginalRecord and Record return the same object, so no separate original copy is kept.
        /// </summary>
        object IDataItem.OriginalRecord
        {
            get { return this.record; }
        }

        object IDataItem.Record
        {
            get { return this.record; }
        }

        /// <summary>
        /// Taken from the record's id field, which is the value WhatsAppAttachmentList.Find-style
        /// lookups compare against.
        /// </summary>
        public int Id { get { return this.record.id; } }
        internal WhatsAppThread Owner { get { return this.owner; } }
        public void RejectChanges()
        {
            throw new NotImplementedException();
        }

        public void SetModified()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Has no effect here. RecoveryState still reflects whatever the record reports.
        /// </summary>
        public void Recover() { }

        public RecoveryDataItemState RecoveryState
        {
            get { return this.record.RecoveryState; }
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public void AcceptChanges()
        {
            throw new NotImplementedException();
        }

        public void Attach(IDataItemListInternal owner)
        {
            throw new NotImplementedException();
        }

        public void BeginEdit()
        {
            throw new NotImplementedException();
        }

        public void CancelEdit()
        {
            throw new NotImplementedException();
        }

        public void Delete()
        {
            throw new NotImplementedException();
        }

        public void Detach()
        {
            throw new NotImplementedException();
        }

        public void EndEdit()
        {
            throw new NotImplementedException();
        }

        public DataItemState ItemState
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool Modified
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion Implementation of IRecoveryDataItem

        #region IDisposable Members

        public void Dispose()
        {
            this.Disposing(true);
        }
        /// <summary>
        /// Nulls body, contactName and number on the record object itself before dropping it, so
        /// anyone else holding that record also loses those values.
        /// </summary>
        private void Disposing(bool dispose)
        {
            if (this.record != null)
            {
                this.record.body = null;
                this.record.contactName = null;
                this.record.number = null;
                this.record = null;
            }
            if (this.attachmentList != null)
            {
                this.attachmentList.Clear();
                this.attachmentList = null;
            }
        }
        #endregion IDisposable Members
    }
}
