/*
 * Wraps one stored chat message record and exposes its fields as properties that read and write
 * the record directly, with no checks or conversion. Each message owns a WeChatAttachmentList that
 * holds this item as its parent. Attachments created through that list read the chat id, local id,
 * attachment type and the owning thread's account directory from this item. Fill those values
 * first, through the full constructor, the setters or Assign, and only then add attachments.
 * Dispose tears down the attachments first, then the record.
 */
using System;

using ZALRELIN.AppData.WeChat;
using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.Data
{
    /// <summary>
    /// 微信消息类
    /// </summary>
    internal class WeChatMsgItem : DataItem<BaseWeChatMsgRecord>,
        ZALRELIN.Device.SocialApp.ISocialAppWeChatMsgItem
    {
        /// <summary>
        /// Each message owns its attachment list, built in every constructor so WeChatAttachments
        /// is non-null until Dispose.
        /// </summary>
        WeChatThread thread;
        WeChatAttachmentList attachments;

        internal int autoid;
        /// <summary>
        /// Only stored and handed out through Rawdata. Dispose leaves it in place.
        /// </summary>
        private DataRecord rawData;

        internal WeChatMsgItem(WeChatThread thread)
        {
            // The list keeps only this reference, so the thread can be assigned after it.
            // Attachments read Thread.Owner.AccountDir when they are added, not when the list is
            // built.
            attachments = new WeChatAttachmentList(this);
            this.thread = thread;
        }
        /// <summary>
        /// Wraps an existing stored record instead of creating a new one through the base
        /// constructor.
        /// </summary>
        internal WeChatMsgItem(WeChatThread thread, BaseWeChatMsgRecord record)
            : base(record)
        {
            this.thread = thread;
            attachments = new WeChatAttachmentList(this);
        }
        /// <summary>
        /// Every field is written through Record, so the base item must already hold a record after
        /// this(thread).
        /// </summary>
        internal WeChatMsgItem(WeChatThread thread, string chatid, int tableid,int localid, long servierid, DateTime modifytime, string msg, int status, int type, int des, string sender)
            : this(thread)
        {
            // Each value goes through its property setter into the record. The servierid argument
            // becomes ServerId and modifytime becomes MsgTime. Status, Type and Des are plain ints
            // and are stored exactly as given.
            ChatId = chatid;
            TableId = tableid;
            LocalId = localid;
            ServerId = servierid;
            MsgTime = modifytime;
            Msg = msg;
            Status = status;
            Type = type;
            Des = des;
            Sender = sender;
        }


        /// <summary>
        /// 源对象 Assign
        /// </summary>
        /// <param name="source"></param>
        public void Assign(object source)
        {
            // A source that does not implement the message interface is silently ignored.
            // SenderName, SenderHeadImage, IsDeleted, AttachmentType and the attachment list are
            // not copied, so they keep this item's current values.
            ISocialAppWeChatMsgItem item = source as ZALRELIN.Device.SocialApp.ISocialAppWeChatMsgItem;
            if (item != null)
            {
                this.ChatId = item.ChatId;
                this.TableId = item.TableId;
                this.LocalId = item.LocalId;
                this.ServerId = item.ServerId;
                this.MsgTime = item.MsgTime;
                this.Msg = item.Msg;
                this.Status = item.Status;
                this.Type = item.Type;
                this.Des = item.Des;
                this.Sender = item.Sender;
            }
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed,
            object userState)
        {
            return GetSaveTask(completed, userState);
        }

        internal AsyncTask GetSaveTask(SyncItemCompletedHandler completed,
            object userState)
        {
            return null;
        }

        public WeChatThread Thread
        {
            get { return thread; }
        }

        public string ChatId
        {
            get { return Record.chatid; }
            set { Record.chatid = value; }
        }

        public int TableId
        {
            get { return Record.tableid; }
            set { Record.tableid = value; }
        }
        public int LocalId
        {
            get
            {
                return Record.localid;
            }
            set
            {
                Record.localid = value;
            }
        }

        public long ServerId
        {
            get { return Record.serverid; }
            set { Record.serverid = value; }
        }

        /// <summary>
        /// Stored in the record's modifytime field. Attachments of this message report this value
        /// as their own time.
        /// </summary>
        public DateTime MsgTime
        {
            get { return Record.modifytime; }
            set { Record.modifytime = value; }
        }

        public string Msg
        {
            get { return Record.msg; }
            set { Record.msg = value; }
        }
        public int Status
        {
            get { return Record.status; }
            set { Record.status = value; }
        }
        public int Type
        {
            get
            {
                return Record.type;
            }
            set
            {
                Record.type = value;
            }
        }
        public int Des
        {
            get
            {
                return Record.des;
            }
            set
            {
                Record.des = value;
            }
        }
        /// <summary>
        /// Read-only because the deleted flag and attachment type come from the stored record and
        /// are never set through this item.
        /// </summary>
        public bool IsDeleted
        {
            get { return Record.isdeleted; }
        }
        /// <summary>
        /// WeChatAttachment.IsFile compares against this value. Attachments added to this message
        /// also pass it into their record.
        /// </summary>
        public SocialAppWeChatAttachmentType AttachmentType
        {
            get { return Record.msgType; }
        }
        public string Sender
        {
            get
            {
                return Record.sender;
            }
            set
            {
                Record.sender = value;
            }
        }
        public string SenderName
        {
            get
            {
                return Record.sendername;
            }
            set
            {
                Record.sendername = value;
            }
        }
        /// <summary>
        /// The array reference is stored as given, not copied, so later changes the caller makes to
        /// it show through here.
        /// </summary>
        public string[] SenderHeadImage
        {
            get
            {
                return Record.sendheadimages;
            }
            set
            {
                Record.sendheadimages = value;
            }
        }
        /// <summary>
        /// Returns the same list as the public WeChatAttachments property, typed as the interface.
        /// Both return null after Dispose.
        /// </summary>
        ISocialAppWeChatAttachmentList ZALRELIN.Device.SocialApp.ISocialAppWeChatMsgItem.WeChatAttachments
        {
            get { return attachments; }
        }
        public WeChatAttachmentList WeChatAttachments
        {
            get { return attachments; }
        }
        /// <summary>
        /// Attachments are disposed before the list is cleared and set to null; after this the
        /// properties that read Record will throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (attachments != null)
                {
                    // The list is disposed before it is cleared, so each attachment still clears
                    // its own record. The list's Dispose stops at the first item that throws, so
                    // later items may be cleared from the list without being disposed.
                    attachments.Dispose();
                    attachments.Clear();
                    attachments = null;
                }
                if (Record != null)
                {
                    Record.msg = null;
                    Record.sender = null;
                    Record.sendername = null;
                    Record.sendheadimages = null;
                    // The nested attachment record is dropped together with the text fields.
                    // Rawdata is not touched here.
                    Record.attachmentRecord = null;
                    Record.chatid = null;
                    Record = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// Settable from outside and never read by the other members of this class.
        /// </summary>
        public DataRecord Rawdata
        {
            get { return rawData; }
            set { rawData = value; }
        }
    }

}
