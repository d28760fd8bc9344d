/*
 * Wraps one message record and owns the list of its attachments, which the constructor creates and
 * passes this item to. LoadAndroidKikMsgListTask builds each item with its thread, fills
 * Attachments and only then adds the item to the thread's list. Dispose releases the attachment
 * list and drops the thread link.
 */
using System;

using ZALRELIN.Common;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Kik
{
    /// <summary>
    /// One message. The base record supplies the type and recipient fields, exposed here under
    /// IMsgItem2.
    /// </summary>
    public class KikMsgItem : BaseMsgItem<BaseKikMessageRecord>, IKikMsgItem
    {
        #region Fields
        KikThread owner;
        KikAttachmentList attachments;
        #endregion

        #region Constructors
        public KikMsgItem(KikThread owner, BaseKikMessageRecord record)
            : base(record)
        {
            this.owner = owner;
            // Always created, so Attachments is non-null until Dispose.
            this.attachments = new KikAttachmentList(this);
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// After Dispose, both Attachments and Owner return null. A second call only sets owner to
        /// null again, because attachments is already null.
        /// </summary>
        public void Dispose()
        {
            if (attachments != null)
            {
                attachments.Dispose();
                attachments = null;
            }

            owner = null;
        }

        #endregion

        #region IKikMsgItem
        public int Id
        {
            get { return this.Record.id; }
        }
        #endregion IKikMsgItem

        #region IMessageItem

        public KikAttachmentList Attachments
        {
            get { return attachments; }
        }

        /// <summary>
        /// Returns the same object as the typed Attachments property, so changes through either are
        /// seen by both.
        /// </summary>
        IAttachmentList IMsgItem.Attachments
        {
            get { return attachments; }
        }
        #endregion IMessageItem

        /// <summary>
        /// Holds the thread passed to the constructor, or null after Dispose.
        /// </summary>
        internal KikThread Owner
        {
            get { return owner; }
        }

        #region explicit IMsgItem2
        /// <summary>
        /// Each member here reads the base property of the same name, so a caller holding IMsgItem2
        /// sees the same values as the base class.
        /// </summary>
        MsgType IMsgItem2.MsgType
        {
            get { return base.MsgType; }
        }

        MsgNoticeType IMsgItem2.NoticeType
        {
            get { return base.NoticeType; }
        }

        string IMsgItem2.ToNumber
        {
            get { return base.ToNumber; }
        }

        string IMsgItem2.ToName
        {
            get { return base.ToName; }
        }
        #endregion
    }
}
