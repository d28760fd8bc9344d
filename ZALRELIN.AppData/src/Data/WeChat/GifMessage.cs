/*
 * Maps a <msg> document holding one <emoji> element for XmlSerializer; every emoji field is an
 * attribute on that element.
 */
using System.Xml.Serialization;

using ZALRELIN.Device;

namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("msg")]
    class GifMessage : DataRecord
    {
        [XmlElement("emoji")]
        public EmojiMessage emoji;
    }

    class EmojiMessage
    {
        [XmlAttribute]
        public string fromusername;
        [XmlAttribute]
        public string tousername;
        [XmlAttribute]
        public string type;
        [XmlAttribute]
        public string idbuffer;
        [XmlAttribute]
        public string md5;
        /// <summary>
        /// Size and dimension values such as len, width and height stay strings and need parsing
        /// before use.
        /// </summary>
        [XmlAttribute]
        public string len;
        [XmlAttribute]
        public string productid;
        [XmlAttribute]
        public string androidmd5;
        [XmlAttribute]
        public string androidlen;
        [XmlAttribute]
        public string cdnurl;
        [XmlAttribute]
        public string width;
        [XmlAttribute]
        public string height;
    }
}
