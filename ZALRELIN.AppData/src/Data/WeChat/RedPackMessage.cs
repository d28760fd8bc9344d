/*
 * Maps a <msg> document with an <appmsg> block and a <fromusername> sibling for XmlSerializer; the
 * payment details sit in <wcpayinfo> inside <appmsg>.
 */
using System.Xml.Serialization;

using ZALRELIN.Device;

namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("msg")]
    class RedPackMessage : DataRecord
    {
        [XmlElement("appmsg")]
        public RedPackageAppMsg appmsg;

        [XmlElement("fromusername")]
        public string fromusername;
    }

    [System.Reflection.Obfuscation]
    class RedPackageAppMsg
    {
        /// <summary>
        /// appid and sdkver are attributes of &lt;appmsg&gt;; the rest are child elements.
        /// </summary>
        [XmlAttribute]
        public string appid;
        [XmlAttribute]
        public string sdkver;
        public string des;
        public string url;
        public string type;
        public string title;
        public string thumburl;

        [XmlElement("wcpayinfo")]
        public Wcpayinfo wcpayinfo;
    }

    [System.Reflection.Obfuscation]
    class Wcpayinfo
    {
        /// <summary>
        /// All payment fields are child elements of &lt;wcpayinfo&gt; and stay strings, invalidtime
        /// included, so none is parsed here.
        /// </summary>
        public string templateid;
        public string url;
        public string iconurl;
        public string receivertitle;
        public string sendertitle;
        public string scenetext;
        public string senderdes;
        public string receiverdes;
        public string nativeurl;
        public string sceneid;
        public string innertype;
        public string paymsgid;
        public string locallogoicon;
        public string invalidtime;
    }
}
