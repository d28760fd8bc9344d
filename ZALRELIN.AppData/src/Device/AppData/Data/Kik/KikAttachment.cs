/*
 * Wraps one attachment record and keeps a reference to the message it belongs to.
 * LoadAndroidKikMsgListTask builds one per attachment record and adds it to that message's
 * Attachments. Id reads the record's id on every call.
 */
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Kik
{
    /// <summary>
    /// An attachment stored as a local file, linked back to its message.
    /// </summary>
    public class KikAttachment : BaseLocalAttachment<BaseKikMsgAttachmentRecord>, IKikAttachment
    {
        #region Fields
        KikMsgItem owner;
        #endregion

        #region Constructors

        public KikAttachment(KikMsgItem owner, BaseKikMsgAttachmentRecord record)
            :base(record)
        {
            this.owner = owner;
        }
        #endregion


        #region IKikAttachment

        public int Id
        {
            get { return this.Record.id; }
        }

        #endregion
        /// <summary>
        /// Holds the message passed to the constructor, or null if none was given.
        /// </summary>
        internal KikMsgItem Owner
        {
            get { return owner; }
        }
    }
}
