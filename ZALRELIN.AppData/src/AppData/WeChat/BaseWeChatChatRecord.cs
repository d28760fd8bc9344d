/*
 * Holds one WeChat conversation as plain fields: its id, last change time, unread count, thread
 * type, messages, contact details and deleted flag, which BaseWeChatMessageThreadItem exposes.
 */
using System;
using System.Collections.Generic;

using ZALRELIN.Common.Data;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Data;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.WeChat
{
	class BaseWeChatChatRecord : DataRecord
	{
		#region Constructor

		public BaseWeChatChatRecord()
            : base()
		{
		}

		#endregion 

        #region Public Fields

		public string chatid;

		public DateTime modifytime;

		public int unreadcount;

		public string strres;

		public byte[] byres;

        public SocialAppWeChatThreadType chattype;

        public List<BaseWeChatMsgRecord> msglist;

		/// <summary>
		/// Null until set; the thread item's ChatName setter creates it on demand.
		/// </summary>
		public BaseWeChatContactItem<BaseWeChatContactRecord> chatidInfo;

		public bool isdeleted;

        #endregion
	}
}
