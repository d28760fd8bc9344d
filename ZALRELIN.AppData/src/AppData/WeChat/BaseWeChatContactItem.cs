/*
 * Wraps a BaseWeChatContactRecord so contact data can be read through the WeChat contact
 * interfaces. Each property reads or writes one field of Record with no conversion or validation.
 * The byte-array properties hand back the stored arrays themselves rather than copies. Several
 * properties are read-only, so those values can only be changed on the record.
 */
using System;

using ZALRELIN.Common.Data;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Data;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.WeChat
{
	class BaseWeChatContactItem<T> : DataItem<T>, ISocialAppWeChatContactItem, ISocialAppWeChatContactItemProperty
		where T: BaseWeChatContactRecord,new()
	{
		#region Constructor

		public BaseWeChatContactItem()
            : base()
		{
		}

		public BaseWeChatContactItem(T record)
            : base(record)
		{
		}

		#endregion 

		#region ISocialAppWechatContactItem 成员

		// Primary Key
		public int Id
		{
			get { return Record.id; }
			set { Record.id = value; }
		}
        public string[] RoomWeChatIds
        {
            get { return Record.roomwechatids; }
        }

		/// <summary>
		/// 微信账号(Base field)
		/// </summary>
        public string WeChatAccount
        {
            // WeChatAccount reads the record's name field, not username or wechatid.
            get{ return Record.name; }
        }

        public string Alias
        {
            get { return Record.alias; }
            set { Record.alias = value; }
        }
        public string Description
        {
            get { return Record.description; }
        }
		/// <summary>
		/// contact type.
		/// </summary>
        public SocialAppWechatContactType type
        {
            // Lowercase type returns the contact-type enum, while Type below maps to the numeric
            // leveltype; the two are separate fields.
            get { return Record.type; }
        }
        public string[] ContactHeadImage
        {
            get{return Record.wechatheadimages;}
			set { Record.wechatheadimages = value; }
        }

		public string WeChatId
		{
            get { return Record.wechatid; }
            set { Record.wechatid = value; }
		}

		public string UserName
		{
            get { return Record.username; }
            set { Record.username = value; }
		}
        public int Type
        {
            // leveltype is what WeChatContacts.UpdateItem writes into the Friend table's type
            // column.
            get { return Record.leveltype; }
            set { Record.leveltype = value; }
        }

		public int CertificationFlag
		{
            // Backed by the record's flag field; the contact queries alias certificationFlag as
            // flag.
            get { return Record.flag; }
            set { Record.flag = value; }
		}

		public string EncodeUserName
		{
            get { return Record.encodename; }
            set { Record.encodename = value; }
		}

		public byte[] DBContactLocal
		{
            // The DBContact properties carry raw database blobs; assigning one replaces the
            // record's array reference.
            get { return Record.localcontact; }
            set { Record.localcontact = value; }
		}

		public byte[] DBContactOther
		{
            get { return Record.othercontact; }
            set { Record.othercontact = value; }
		}

		public byte[] DBContactRemark
		{
            get { return Record.remarkcontact; }
            set { Record.remarkcontact = value; }
		}

		public byte[] DBContactHeadImage
		{
            get { return Record.byheadimage; }
            set { Record.byheadimage = value; }
		}

		public byte[] DBContactProfile
		{
            get { return Record.profile; }
            set { Record.profile = value; }
		}

		public byte[] DBContactSocial
		{
            get { return Record.social; }
            set { Record.social = value; }
		}

		public byte[] DBContactChatRoom
		{
            get { return Record.chatroom; }
            set { Record.chatroom = value; }
		}

		public byte[] DBContactBrand
		{
            get { return Record.brand; }
            set { Record.brand = value; }
		}
		

		#endregion

        #region ISocialAppWeChatContactItemProperty 成员

        /// <summary>
        /// Get if this item is deleted.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                // Read-only here; the deleted flag is set on the record, as
                // WeChatContacts.GetItems does for rows from the deleted database.
                return Record.isdeleted;
            }
        }

        #endregion
    }

}
