/*
 * Exposes a BaseWeChatChatRecord as a WeChat thread through the ISocialAppWeChatThread interface.
 * Most properties map straight to record fields. ChatName and ChatImage go through the attached
 * contact item, so the thread's display name and picture live on that contact rather than on the
 * chat record.
 */
using System;


using ZALRELIN.Common.Data;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Data;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.WeChat
{
	class BaseWeChatMessageThreadItem<T> : DataItem<T>, ISocialAppWeChatThread
		where T: BaseWeChatChatRecord,new()
	{
		#region Cosntructor

		public BaseWeChatMessageThreadItem()
            : base()
		{
		}

		public BaseWeChatMessageThreadItem(T record)
            : base(record)
		{
		}

		#endregion 

        private ISocialAppWeChatMsgItemList items;

        #region ISocialAppWeChatHistory 成员

        public ISocialAppWeChatMsgItemList WeChatMsgItems
        {
            get { return items; }
        }

		public string ChatId
        {
            get { return Record.chatid; }
            set { Record.chatid = value; }
		}

		/// <summary>
		/// 会话聊天时间
		/// </summary>
		public DateTime ChatTime
		{
            get { return Record.modifytime; }
            set { Record.modifytime = value; }
		}
		public string StrRes
		{
            get { return Record.strres; }
            set { Record.strres = value; }
		}
		public byte[] ByteRes
		{
            get { return Record.byres; }
            set { Record.byres = value; }
		}

		public string ChatName
		{
			get
			{
				// Without contact details the name reads as an empty string, whereas ChatImage
				// below returns null.
				if (Record.chatidInfo != null)
				{
					return Record.chatidInfo.Alias;
				}
				return string.Empty;
			}
			set
			{
				// Setting a name on a thread with no contact creates an empty contact item first,
				// so the alias always has a place to go.
				if (Record.chatidInfo == null)
				{
					Record.chatidInfo = new BaseWeChatContactItem<BaseWeChatContactRecord>();
				}
				Record.chatidInfo.Alias = value;
			}
		}

		/// <summary>
		/// 聊天人的头像缩略图地址
		/// </summary>
		public string[] ChatImage
		{
			get
			{
				if (Record.chatidInfo != null)
				{
					return Record.chatidInfo.ContactHeadImage;
				}
				return null;
			}
		}

        public SocialAppWeChatThreadType ThreadType
        {
            get { return Record.chattype; }
        }

		/// <summary>
		/// 提供会话聊天物件记录打删除状态
		/// 为物理恢复（PhysicalRestore）提供支持
		/// </summary>
        public bool IsDeleted
        {
            // Unlike the contact item, the deleted flag can be set through the thread.
            get { return Record.isdeleted; }
            set { Record.isdeleted = value; }
        }
		#endregion
    }
}
