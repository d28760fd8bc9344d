/*
 * Wraps a contact record and maps the interface properties onto record fields that have different
 * names. For example, Type maps to leveltype, CertificationFlag to flag, and the DBContact
 * properties to raw byte blobs. A contact is either built from an existing record or from a full
 * set of values written through the property setters. Assign copies the same set of values from
 * another contact, and Dispose clears the record's reference fields before dropping the record.
 */
using System;

using ZALRELIN.AppData.WeChat;
using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.Data
{
    /// <summary>
    /// 微信联系人类
    /// </summary>
    internal class WeChatContactItem : DataItem<BaseWeChatContactRecord>,
        ISocialAppWeChatContactItem
    {
        /// <summary>
        /// Manager passed at construction; only the manager-only constructor and the one chained to
        /// it store it.
        /// </summary>
        WeChatManager wechatManager;
        internal WeChatContactItem(WeChatManager manager)
        {
            wechatManager = manager;
        }
        internal WeChatContactItem(WeChatManager manager, BaseWeChatContactRecord record)
            : base(record)
        {
        }
        /// <summary>
        /// Chains to the manager-only constructor, then writes each value through the property
        /// setters, so the values land in the record fields listed below. The byte arrays are
        /// stored by reference, not copied.
        /// </summary>
        internal WeChatContactItem(WeChatManager manager, string wechatid, string userName, int type, int flag, string encodename, byte[] contactlocal, byte[] contactother, byte[] contactremark, byte[] headimage, byte[] profile, byte[] social, byte[] chatroom, byte[] brand)
            : this(manager)
        {
            WeChatId = wechatid;
            UserName = userName;
            Type = type;
            CertificationFlag = flag;
            EncodeUserName = encodename;
            DBContactLocal = contactlocal;
            DBContactOther = contactother;
            DBContactRemark = contactremark;
            DBContactHeadImage = headimage;
            DBContactProfile = profile;
            DBContactSocial = social;
            DBContactChatRoom = chatroom;
            DBContactBrand = brand;
        }


        /// <summary>
        /// 源对象 Assign
        /// </summary>
        /// <param name="source"></param>
        public void Assign(object source)
        {
            // Copies thirteen values: WeChatId, UserName, Type, CertificationFlag, EncodeUserName
            // and the eight DBContact blobs. The blobs are shared by reference. Alias and the
            // read-only values are not copied, and a source that is not a contact is ignored.
            ISocialAppWeChatContactItem item = source as ISocialAppWeChatContactItem;
            if (item != null)
            {
                this.WeChatId = item.WeChatId;
                this.UserName = item.UserName;
                this.Type = item.Type;
                this.CertificationFlag = item.CertificationFlag;
                this.EncodeUserName = item.EncodeUserName;
                this.DBContactLocal = item.DBContactLocal;
                this.DBContactOther = item.DBContactOther;
                this.DBContactRemark = item.DBContactRemark;
                this.DBContactHeadImage = item.DBContactHeadImage;
                this.DBContactProfile = item.DBContactProfile;
                this.DBContactSocial = item.DBContactSocial;
                this.DBContactChatRoom = item.DBContactChatRoom;
                this.DBContactBrand = item.DBContactBrand;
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


        #region IRWIntIdKeyDataItem 成员

        /// <summary>
        /// The Id is an auto-property kept on this object, not in the record, so it is not part of
        /// the record's data.
        /// </summary>
        public int Id
        {
            get;
            set;
        }

        #endregion


        /// <summary>
        /// Read-only views of record fields that this class never sets.
        /// </summary>
        public string[] RoomWeChatIds
        {
            get { return Record.roomwechatids; }
        }
        public string WeChatAccount
        {
            get { return Record.name; }
        }
        public string Alias
        {
            get { return Record.alias; }
            set { Record.alias = value; }
        }
        public string Description
        {
            get
            {
                return Record.description;
            }
        }
        /// <summary>
        /// The lowercase type returns the record's contact-type enum. This is a different value
        /// from the int Type, which reads leveltype.
        /// </summary>
        public SocialAppWechatContactType type
        {
            get
            {
                return Record.type;
            }
        }
        public string[] ContactHeadImage
        {
            get
            {
                return Record.wechatheadimages;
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
        /// Setting Type writes the record's leveltype field.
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
        /// Setting CertificationFlag writes the record's flag field.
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
        /// <summary>
        /// The eight DBContact properties each pass a raw byte array straight to and from its
        /// record field, without copying it.
        /// </summary>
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
        public bool IsDeleted
        {
            get { return Record.isdeleted; }
        }
        /// <summary>
        /// Clears the string and byte-array fields and then drops the record. Value fields such as
        /// flag and leveltype are left as they are. Any exception is swallowed, and the item must
        /// not be used afterwards.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (Record != null)
                {
                    Record.alias = null;
                    Record.brand = null;
                    Record.byheadimage = null;
                    Record.chatroom = null;
                    Record.description = null;
                    Record.encodename = null;
                    Record.localcontact = null;
                    Record.name = null;
                    Record.othercontact = null;
                    Record.profile = null;
                    Record.remarkcontact = null;
                    Record.social = null;
                    Record.username = null;
                    Record.wechatheadimages = null;
                    Record.wechatid = null;
                    Record = null;
                }
            }
            catch { }
        }
    }
}
