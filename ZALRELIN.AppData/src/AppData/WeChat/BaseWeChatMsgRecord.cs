/*
 * Plain field holder for one WeChat message and its sender, linking to an attachment record and
 * carrying a deleted flag.
 */
using System;

using ZALRELIN.Common.Data;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Data;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.WeChat
{
	class BaseWeChatMsgRecord : DataRecord
	{
		#region Constructor

		public BaseWeChatMsgRecord()
            : base()
		{
		}

		#endregion 

        #region Public Fields

		public string chatid;
		public int tableid;
		public int localid;
		public long serverid;
		public DateTime modifytime;
		public string msg;
		public int status;
		public int imgstatus;
		public int type;
		public int des;
		public string sender;
		public string sendername;
        /// <summary>
        /// Same enum BaseWeChatAttachmentRecord.GetAttachmentInfo switches on to choose attachment
        /// file names and folders.
        /// </summary>
        public SocialAppWeChatAttachmentType msgType;
		public string[] sendheadimages;

		/// <summary>
		/// 记录是否是已经删除的信息。
		/// 此属性为支持物理恢复（PhyiscalRestore）提供支持。
		/// </summary>
		public bool isdeleted;


        public BaseWeChatAttachmentRecord attachmentRecord;

        #endregion 
	}
}
