/*
 * Represents one WeChat chat message as a data item that wraps a BaseWeChatMsgRecord, with each
 * message property reading and writing straight through to a record field. An item is built either
 * around an existing record or by assigning every field through the setters. Each item creates its
 * own attachment list, passing itself as the owner, and exposes that same list through both the
 * interface and the public property. Dispose releases the attachments first, then clears the
 * record's reference fields and drops the record.
 */
namespace ZALRELIN.AppData.WeChat
{
    using System;
    using ZALRELIN.Device;
    using ZALRELIN.Device.App;
    using ZALRELIN.Device.SocialApp;

    /// <summary>
    /// One chat message, backed by a BaseWeChatMsgRecord. It owns its attachment list.
    /// </summary>
    internal class AndroidWeChatMsgItem : DataItem<BaseWeChatMsgRecord>, ISocialAppWeChatMsgItem
    {
        private AndroidWeChatThread thread;
        private AndroidWeChatAttachmentList attachments;
        /// <summary>
        /// Backing store for Rawdata; it is kept apart from Record and Dispose leaves it untouched.
        /// </summary>
        private DataRecord rawData;
        internal int autoid;

        internal AndroidWeChatMsgItem(AndroidWeChatThread thread)
        {
            // The attachment list receives this item, so each message has its own list tied back
            // to it.
            this.attachments = new AndroidWeChatAttachmentList(this);
            this.thread = thread;
        }

        /// <summary>
        /// Hands the given record to the base class; no field is copied, so later changes through
        /// the setters write into that same record object.
        /// </summary>
        internal AndroidWeChatMsgItem(AndroidWeChatThread thread, BaseWeChatMsgRecord record)
            : base(record)
        {
            this.thread = thread;
            this.attachments = new AndroidWeChatAttachmentList(this);
        }

        /// <summary>
        /// Fills the record through the property setters, including msg and type.
        /// </summary>
        internal AndroidWeChatMsgItem(AndroidWeChatThread thread, string chatid, int tableid, int localid, long servierid, DateTime modifytime, string msg, int status, int type, int des, string sender)
            :this(thread)
        {
            // Every assignment below goes through a property setter, so the values land in Record;
            // this path relies on the parameterless base constructor having left a record in
            // place.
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
        /// Copies the identity, time, text, status, type, direction and sender. SenderName,
        /// SenderHeadImage and the attachments are left as they were.
        /// </summary>
        public void Assign(object source)
        {
            // A null source, or one that is not a message item, fails the cast and the method
            // returns without changing anything.
            ISocialAppWeChatMsgItem item = source as ISocialAppWeChatMsgItem;
            if (item != null)
            {
                ChatId = item.ChatId;
                TableId = item.TableId;
                LocalId = item.LocalId;
                ServerId = item.ServerId;
                MsgTime = item.MsgTime;
                Msg = item.Msg;
                Status = item.Status;
                Type = item.Type;
                Des = item.Des;
                Sender = item.Sender;
            }
        }

        /// <summary>
        /// Passes the callback and state on to GetSaveTask and returns its result unchanged, typed
        /// as IAsyncTask.
        /// </summary>
        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            return GetSaveTask(completed, userState);
        }

        internal AsyncTask GetSaveTask(SyncItemCompletedHandler completed, object userState)
        {
            // Always null, so Save on a message never starts a task.
            return null;
        }

        /// <summary>
        /// Read-only: the owning thread is fixed by whichever constructor built the item.
        /// </summary>
        public AndroidWeChatThread Thread
        {
            get
            {
                return this.thread;
            }
        }
        #region ISmsMessageDataItem Members

        /// <summary>
        /// ChatId, TableId, LocalId and ServerId assign without comparing first, unlike the setters
        /// from MsgTime onward.
        /// </summary>
        public string ChatId
        {
            get
            {
                return this.Record.chatid;
            }
            set
            {
                this.Record.chatid = value;
            }
        }

        public int TableId
        {
            get
            {
                return this.Record.tableid;
            }
            set
            {
                this.Record.tableid = value;
            }
        }
        public int LocalId
        {
            get
            {
                return this.Record.localid;
            }
            set
            {
                this.Record.localid = value;
            }
        }

        public long ServerId
        {
            get
            {
                return this.Record.serverid;
            }
            set
            {
                this.Record.serverid = value;
            }
        }

        public DateTime MsgTime
        {
            get
            {
                return this.Record.modifytime;
            }
            set
            {
                // Writes only when the value differs. No change event is raised from here either
                // way.
                if (value != this.Record.modifytime)
                {
                    this.Record.modifytime = value;
                }
            }
        }        

        public string Msg
        {
            get
            {
                return this.Record.msg;
            }
            set
            {
                // String comparison here is by value, so setting "hi" over an existing "hi" skips
                // the write; null compared with null also skips it.
                if (value != this.Record.msg)
                {
                    this.Record.msg = value;
                }
            }
        }
        public int Status
        {
            get
            {
                return Record.status;
            }
            set
            {
                if (value != this.Record.status)
                {
                    this.Record.status = value;
                }
            }
        }        
        
        public int Type
        {
            get
            {
                return Record.type;
            }
            set
            {
                // Type is the raw integer from the record; the enum-typed AttachmentType is read
                // from a separate field, msgType, and setting one does not change the other.
                if (value != Record.type)
                {
                    Record.type = value;
                }
            }
        }

        public int Des
        {
            get
            {
                return this.Record.des;
            }
            set
            {
                if (value != this.Record.des)
                {
                    this.Record.des = value;
                }
            }
        }

        /// <summary>
        /// No setter: the deleted flag can only come from the record itself.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return this.Record.isdeleted;
            }
        }  

        /// <summary>
        /// Has no setter, so the attachment type follows whatever msgType the record already
        /// carries.
        /// </summary>
        public SocialAppWeChatAttachmentType AttachmentType
        {
            get
            {
                return this.Record.msgType;
            }
        }
        
        public string Sender
        {
            get
            {
                return this.Record.sender;
            }
            set
            {
                if (value != this.Record.sender)
                {
                    this.Record.sender = value;
                }
            }
        } 
        
        public string SenderName
        {
            get
            {
                return this.Record.sendername;
            }
            set
            {
                if (value != this.Record.sendername)
                {
                    Record.sendername = value;
                }
            }
        }

        public string[] SenderHeadImage
        {
            get
            {
                return Record.sendheadimages;
            }
            set
            {
                // Compares the array reference, not its contents, so an equal new array still
                // replaces the old one.
                if (value != Record.sendheadimages)
                {
                    Record.sendheadimages = value;
                }
            }
        }
        #endregion        

        #region ISmsMessageDataItem Members

        /// <summary>
        /// Returns the same list object as the public WeChatAttachments, so changes made through
        /// either view are shared; after Dispose both return null.
        /// </summary>
        ISocialAppWeChatAttachmentList ISocialAppWeChatMsgItem.WeChatAttachments
        {
            get { return this.attachments; }
        }

        public AndroidWeChatAttachmentList WeChatAttachments
        {
            get
            {
                return this.attachments;
            }
        }
        #endregion

        #region IDisposable        
        /// <summary>
        /// Both steps check for null first, so a second call finds nothing left to release and does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Attachments are released first, because they are built from this item.
                if (this.attachments != null)
                {
                    // The list is disposed and then emptied, and the field is set to null so that
                    // later reads of WeChatAttachments return null instead of a disposed list.
                    this.attachments.Dispose();
                    this.attachments.Clear();
                    this.attachments = null;
                }
                if (this.Record != null)
                {
                   // Clears the fields of the shared record before dropping it. Any failure is
                   // swallowed silently.
                   Record.msg=null ;
                   Record.sender =null ;
                   Record.sendername =null ;
                   Record.sendheadimages =null ;
                   Record.attachmentRecord = null ;
                   Record.chatid =null ;
                    // After this line every property getter and setter that touches Record throws
                    // NullReferenceException, so the item must not be read once disposed.
                    Record = null;

                }
            }
            catch
            {
                
            }
        }

        #endregion

        #region IRecoveryDataItem Members  
        /// <summary>
        /// Plain get and set with no checks: any DataRecord, including null, is stored as given.
        /// </summary>
        public DataRecord Rawdata
        {
            get
            {
                return rawData;
            }
            set
            {
                rawData = value;
            }
        }
        #endregion
    }
}
