/*
 * Maps a <msg> document whose <appmsg> block carries transfer details in a <wcpayinfo> child, for
 * XmlSerializer; it uses its own wcpayinfo type, not the red-pack one.
 */
using System.Xml.Serialization;

using ZALRELIN.Device;

namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("msg")]
    class TransferMoneyMessage : DataRecord
    {
        [XmlElement("appmsg")]
        public TransferMoneyAppmsg appmsg;
    }

    [System.Reflection.Obfuscation]
    class TransferMoneyAppmsg
    {
        /// <summary>
        /// Only appid and sdkver are attributes of &lt;appmsg&gt;.
        /// </summary>
        [XmlAttribute]
        public string appid;
        [XmlAttribute]
        public string sdkver;
        public string title;
        public string des;
        public string action;
        public string type;
        public string content;
        public string url;
        public string thumburl;
        public string lowurl;
        public string extinfo;

        [XmlElement("wcpayinfo")]
        public TransferMoneyWcpayinfo wcpayinfo;
    }

    [System.Reflection.Obfuscation]
    class TransferMoneyWcpayinfo
    {
        /// <summary>
        /// Child elements of &lt;wcpayinfo&gt;; names such as transcationid and pay_memo must match
        /// the XML exactly.
        /// </summary>
        public string paysubtype;
        public string feedesc;
        public string transcationid;
        public string transferid;
        public string invalidtime;
        public string begintransfertime;
        public string effectivedate;
        public string pay_memo;
    }
}
