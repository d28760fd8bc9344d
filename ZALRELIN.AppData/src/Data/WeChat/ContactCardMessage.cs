/*
 * Maps a <msg> document whose contact card data sits entirely in attributes of the root element,
 * not in child elements, for XmlSerializer.
 */
using System.Xml.Serialization;

using ZALRELIN.Device;

namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("msg")]
    class ContactCardMessage : DataRecord
    {
        /// <summary>
        /// Each field matches an attribute of the same case-sensitive name, so brandIconUrl needs
        /// that exact casing; an absent attribute leaves its field null, and numeric-looking values
        /// such as sex stay text.
        /// </summary>
        [XmlAttribute]
        public string bigheadimgurl;
        [XmlAttribute]
        public string smallheadimgurl;
        [XmlAttribute]
        public string username;
        [XmlAttribute]
        public string nickname;
        [XmlAttribute]
        public string fullpy;
        [XmlAttribute]
        public string shortpy;
        [XmlAttribute]
        public string alias;
        [XmlAttribute]
        public string imagestatus;
        [XmlAttribute]
        public string scene;
        [XmlAttribute]
        public string province;
        [XmlAttribute]
        public string city;
        [XmlAttribute]
        public string sign;
        [XmlAttribute]
        public string sex;
        [XmlAttribute]
        public string certflag;
        [XmlAttribute]
        public string certinfo;
        [XmlAttribute]
        public string brandIconUrl;
        [XmlAttribute]
        public string brandHomeUrl;
        [XmlAttribute]
        public string brandSubscriptConfigUrl;
        [XmlAttribute]
        public string brandFlags;
        [XmlAttribute]
        public string regionCode;
        [XmlAttribute]
        public string antispamticket;
    }
}
