/*
 * Wraps a BaseWeChatContactRecord, which the DataItem base holds as Record, and adds no contact
 * data of its own: each property reads or writes a field of that record. An item is built either
 * around a record that is already filled, or from raw column values passed in by the list's Add,
 * which go through the property setters into Record. Assign copies the settable values from any
 * other ISocialAppWeChatContactItem. Dispose clears the record's reference fields and then drops
 * Record itself, so the item is not meant to be used after that.
 */
namespace ZALRELIN.AppData.WeChat
{
    using System;
    using ZALRELIN.Device;
    using ZALRELIN.Device.App;
    using ZALRELIN.Device.SocialApp;

    internal class AndroidWeChatContactItem : DataItem<BaseWeChatContactRecord>, ISocialAppWeChatContactItem, ISocialAppWeChatContactItemProperty
    {
        /// <summary>
        /// Set by the manager-only constructor, which the column-value constructor chains to.
        /// </summary>
        private AndroidWeChatManager AndroidWeChatManager;
        internal AndroidWeChatContactItem(AndroidWeChatManager manager)
        {
            this.AndroidWeChatManager = manager;
        }

        /// <summary>
        /// Wraps a record that is already filled, which the properties then read and write through.
        /// </summary>
        internal AndroidWeChatContactItem(AndroidWeChatManager manager, BaseWeChatContactRecord record)
            : base(record)
        {

        }

        /// <summary>
        /// Each assignment goes through a property setter that writes into Record, so the values
        /// end up on the underlying record rather than on this object.
        /// </summary>
        internal AndroidWeChatContactItem(AndroidWeChatManager manager, string wechatid, string userName,int type, int flag, string encodename, byte[] contactlocal,
            byte[] contactother, byte[] contactremark, byte[] headimage, byte[] profile, byte[] social, byte[] chatroom, byte[] brand)
            : this(manager)
        {
            WeChatId =wechatid;
            UserName = userName;
            Type = type;
            CertificationFlag =flag;
            EncodeUserName =encodename;
            DBContactLocal = contactlocal;
            DBContactOther = contactother;
            DBContactRemark =contactremark;
            DBContactHeadImage =headimage;
            DBContactProfile =profile;
            DBContactSocial =social;
            DBContactChatRoom =chatroom;
            DBContactBrand = brand;
        }

        /// <summary>
        /// Sources that are not an ISocialAppWeChatContactItem are ignored without error. Only the
        /// thirteen values that have setters are copied; read-only values such as Alias,
        /// Description and RoomWeChatIds stay as they were. The byte arrays are stored as the
        /// source returns them and are not copied here.
        /// </summary>
        public void Assign(object source)
        {
            ISocialAppWeChatContactItem item = source as ISocialAppWeChatContactItem;
            if (item != null)
            {
                WeChatId =item.WeChatId;
                UserName = item.UserName;
                Type = item.Type;
                CertificationFlag =item.CertificationFlag;
                EncodeUserName =item.EncodeUserName;
                DBContactLocal = item.DBContactLocal;
                DBContactOther = item.DBContactOther;
                DBContactRemark =item.DBContactRemark;
                DBContactHeadImage =item.DBContactHeadImage;
                DBContactProfile =item.DBContactProfile;
                DBContactSocial =item.DBContactSocial;
                DBContactChatRoom =item.DBContactChatRoom;
                DBContactBrand =item.DBContactBrand;
            }
        }

        /// <summary>
        /// The completion handler and user state are passed to GetSaveTask unchanged, and its
        /// result is returned as is.
        /// </summary>
        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            return GetSaveTask(completed, userState);
        }

        internal AsyncTask GetSaveTask(SyncItemCompletedHandler completed, object userState)
        {
            return null;
        }
        #region IRWIntIdKeyDataItem Members

        /// <summary>
        /// Unlike the other properties, Id is stored on the item itself and not in Record, so
        /// Assign does not copy it and Dispose does not clear it.
        /// </summary>
        public int Id
        {
            get;
            set;            
        }
        #endregion
        #region ISocialAppWeChatContactItem Members  

        /// <summary>
        /// The read-only properties below have no setter here, so their values come only from the
        /// record, for example when the item is built around an existing record.
        /// </summary>
        public string[] RoomWeChatIds
        {
            get
            {
                return this.Record.roomwechatids;
            }
        }

        public string WeChatAccount
        {
            get
            {
                return this.Record.name;
            }
        }

        public string Alias
        {
            get 
            {
                return this.Record.alias;
            }
        }

        public string Description
        {
            get 
            {
                return this.Record.description;
            }
        }

        /// <summary>
        /// This lower-case type returns the enum in Record.type and is distinct from the int Type
        /// property, which is backed by Record.leveltype.
        /// </summary>
        public SocialAppWechatContactType type
        {
            get 
            {
                return this.Record.type;
            }
        }

        public string[] ContactHeadImage
        {
            get
            {
                return this.Record.wechatheadimages;
            }
        }
        public string WeChatId
        {
            get
            {
                return Record.wechatid;
            }
            set
            {
                Record.wechatid = value;
            }
        }

        public string UserName
        {
            get
            {
                return Record.username;
            }
            set
            {
                Record.username = value;
            }
        }

        /// <summary>
        /// Maps to Record.leveltype, not to Record.type.
        /// </summary>
        public int Type
        {
            get
            {
                return Record.leveltype;
            }
            set
            {
                Record.leveltype = value;
            }
        }

        /// <summary>
        /// Stored in Record.flag.
        /// </summary>
        public int CertificationFlag
        {
            get
            {
                return Record.flag;
            }
            set
            {
                Record.flag = value;
            }

        }

        public string EncodeUserName
        {
            get
            {
                return Record.encodename;
            }
            set
            {
                Record.encodename = value;
            }
        }

        public byte[] DBContactLocal
        {
            get
            {
                return Record.localcontact;

            }
            set
            {
                Record.localcontact = value;
            }
        }

        public byte[] DBContactOther
        {
            get
            {
                return Record.othercontact;
            }
            set
            {
                Record.othercontact = value;
            }
        }

        public byte[] DBContactRemark
        {
            get
            {
                return Record.remarkcontact;
            }
            set
            {
                Record.remarkcontact = value;
            }
        }

        /// <summary>
        /// Raw image bytes in Record.byheadimage, separate from ContactHeadImage, which returns the
        /// strings in Record.wechatheadimages.
        /// </summary>
        public byte[] DBContactHeadImage
        {
            get
            {
                return Record.byheadimage;
            }
            set
            {
                Record.byheadimage = value;
            }
        }

        public byte[] DBContactProfile
        {
            get
            {
                return Record.profile;
            }
            set
            {
                Record.profile = value;
            }
        }

        public byte[] DBContactSocial
        {
            get
            {
                return Record.social;
            }
            set
            {
                Record.social = value;
            }
        }

        public byte[] DBContactChatRoom
        {
            get
            {
                return Record.chatroom;
            }
            set
            {
                Record.chatroom = value;            
            }
        }

        public byte[] DBContactBrand
        {
            get
            {
                return Record.brand;
            }
            set
            {
                Record.brand = value;
            }
        }

        /// <summary>
        /// Read-only here, and Dispose does not reset it.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return Record.isdeleted;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Any exception is swallowed, so Dispose never throws. Once Record is null, the property
        /// accessors have no record to read from.
        /// </summary>
        public void Dispose()
        {
            try
            {               
                // Because Record is set to null at the end of this block, a second call to Dispose
                // skips it.
                if (this.Record != null)
                {
                    Record.alias =null ;
                    Record.brand = null ;
                    Record.byheadimage = null ;
                    Record.chatroom = null ;
                    Record.description =null ;
                    Record.encodename = null ;
                    Record.localcontact = null ;
                    Record.name = null ;
                    Record.othercontact = null ;
                    Record.profile =null ;
                    Record.remarkcontact = null ;
                    Record.social = null ;
                    Record.username= null ;
                    Record.wechatheadimages =null ;
                    Record.wechatid =null ;
                    Record = null;

                }
            }
            catch
            {

            }
        }

        #endregion


        #region ISocialAppWeChatContactItemProperty Members


        /// <summary>
        /// Returns the record itself, so changes made through it show up in this item's properties.
        /// After Dispose it returns null.
        /// </summary>
        public BaseWeChatContactRecord GetRecord()
        {
            return Record;
        }
        #endregion
    }
}
