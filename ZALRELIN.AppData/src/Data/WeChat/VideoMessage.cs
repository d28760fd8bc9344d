/*
 * Maps a <msg> document with a <videomsg> element for XmlSerializer.
 */
using ZALRELIN.Device;
using System.Xml.Serialization;


namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("msg")]
    class VideoMessage : DataRecord
    {
        [XmlElement("videomsg")]
        public VideoMsg videomsg;
    }

    [System.Reflection.Obfuscation]
    class VideoMsg
    {
        /// <summary>
        /// Every field is read as a child element of &lt;videomsg&gt;, not as an attribute as in
        /// ImgMsg, so values present only as attributes stay null; lengths and sizes remain
        /// strings.
        /// </summary>
        public string length;
        public string playlength;
        public string offset;
        public string fromusername;
        public string status;
        public string cameratype;
        public string source;
        public string aeskey;
        public string cdnvideourl;
        public string cdnthumburl;
        public string cdnthumblength;
        public string cdnthumbwidth;
        public string cdnthumbheight;
        public string cdnthumbaeskey;
        public string encryver;
        public string fileparam;
        public string md5;
        public string newmd5;
        public string filekey;
        public string uploadcontinuecount;
    }
}
