/*
 * Maps a <msg> document with an <img> element plus <appinfo> and <MMAsset> siblings for
 * XmlSerializer; a sibling missing from the XML leaves its field null.
 */
using System.Xml.Serialization;

using ZALRELIN.Device;

namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("msg")]
    class ImageMessage : DataRecord
    {
        [XmlElement("img")]
        public ImgMsg img;

        [XmlElement("appinfo")]
        public ImageAppinfo appinfo;

        [XmlElement("MMAsset")]
        public MMAsset MMAsset;
    }

    [System.Reflection.Obfuscation]
    class ImgMsg
    {
        /// <summary>
        /// All image metadata comes from attributes on &lt;img&gt;, so a value supplied as a child
        /// element would not be read.
        /// </summary>
        [XmlAttribute]
        public string hdlength;
        [XmlAttribute]
        public string length;
        [XmlAttribute]
        public string cdnbigimgurl;
        [XmlAttribute]
        public string cdnmidimgurl;
        [XmlAttribute]
        public string aeskey;
        [XmlAttribute]
        public string cdnthumburl;
        [XmlAttribute]
        public string cdnthumblength;
        [XmlAttribute]
        public string cdnthumbwidth;
        [XmlAttribute]
        public string cdnthumbheight;
        [XmlAttribute]
        public string cdnthumbaeskey;
        [XmlAttribute]
        public string encryver;
        [XmlAttribute]
        public string md5;
        [XmlAttribute]
        public string filekey;
        [XmlAttribute]
        public string uploadcontinuecount;
    }

    [System.Reflection.Obfuscation]
    class ImageAppinfo
    {
        /// <summary>
        /// Unlike ImgMsg, these are read from child elements of &lt;appinfo&gt;.
        /// </summary>
        public string appid;
        public string appname;
        public string version;
        public string isforceupdate;
        public string mediatagname;
        public string messageext;
        public string messageaction;
    }

    [System.Reflection.Obfuscation]
    class MMAsset
    {
        /// <summary>
        /// Element names must keep the m_ prefix and casing exactly as written here.
        /// </summary>
        public string m_assetUrlForSystem;
        public string m_isNeedOriginImage;
        public string m_isFailedFromIcloud;
        public string m_isLoadingFromIcloud;
    }
}
