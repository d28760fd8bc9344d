/*
 * Holds one WeChat account's id, phone number, display name and head image as plain get/set fields
 * behind ISocialAppWeChatAccount; WeChatManager creates it empty and replaces it whole when the
 * account is set.
 */
namespace ZALRELIN.AppData.Data
{
    internal class WeChatAccount : ZALRELIN.Device.SocialApp.ISocialAppWeChatAccount
    {
        private string wechatid;
        private string wechatnumber;
        private string wechatname;
        private string headimage;

        #region ISocialAppWeChatAccount Members

        public string Id
        {
            get { return this.wechatid; }
            set { this.wechatid = value; }
        }

        public string PhoneNumber
        {
            get { return this.wechatnumber; }
            set { this.wechatnumber = value; }
        }

        public string Name
        {
            get { return this.wechatname; }
            set { this.wechatname = value; }
        }

        public string HeadImage
        {
            get { return this.headimage; }
            set { this.headimage = value; }
        }

        #endregion

        public WeChatAccount()
        { }

        /// <summary>
        /// Sets id, number and name only, leaving HeadImage null until it is assigned through its
        /// property; WeChatManager's Account setter uses this overload, so HeadImage is not carried
        /// across there.
        /// </summary>
        public WeChatAccount(string id, string number, string name)
        {
            this.wechatid = id;
            this.wechatnumber = number;
            this.wechatname = name;
        }
    }
}
