/*
 * Plain field holder for one WeChat contact, filled from Friend table rows and wrapped by
 * BaseWeChatContactItem; the byte arrays keep database blobs as they are.
 */
using ZALRELIN.Common.Data;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Data;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.WeChat
{
	class BaseWeChatContactRecord : DataRecord
	{
		#region Constructor

		public BaseWeChatContactRecord()
		{
		}

		#endregion 

        #region Public Fields

		public int id;

		/// <summary>
		/// Numeric contact type written to the Friend type column on insert, distinct from the enum
		/// field type.
		/// </summary>
		public int leveltype;

		public string username;

		public string wechatid;

		public string name;

		public string alias;

		public string description;

		public SocialAppWechatContactType type;

		public string[] wechatheadimages;

		public int flag;

		public int imgstatus;

		public string encodename;

		public byte[] localcontact;

		public byte[] othercontact;

		public byte[] remarkcontact;

		public byte[] byheadimage;

		public byte[] profile;

		public byte[] social;

		public byte[] chatroom;

		public byte[] brand;

        public string[] roomwechatids;

        public bool isdeleted;

        #endregion 
	}
}
