/*
 * Maps a <msg> document carrying an <appmsg> block with a nested <appattach>, plus sender, scene
 * and <appinfo> siblings, for XmlSerializer. The appmsg and appinfo shapes are reused by the
 * forwarded news and video message types.
 */
using System.Xml.Serialization;

using ZALRELIN.Device;

namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("msg")]
    class FileInfoMessage : DataRecord
    {
        [XmlElement("appmsg")]
        public FileInfoAppMsg appMsg;
        /// <summary>
        /// Plain fields map to child elements of &lt;msg&gt; named like the field.
        /// </summary>
        public string fromusername; 
        public string scene;

        [XmlElement("appinfo")]
        public AppInfo appInfo;
        public string commenturl;        
    }

    [System.Reflection.Obfuscation]
    class FileInfoAppMsg
    {
        /// <summary>
        /// appid and sdkver are attributes on &lt;appmsg&gt;; everything else in it is a child
        /// element.
        /// </summary>
        [XmlAttribute]
        public string appid;
        [XmlAttribute]
        public string sdkver;

        public string title;
        public string des;
        public string action;
        public string type;
        public string showtype;
        public string content;
        public string url;
        public string dataurl;
        public string lowurl;
        public string lowdataurl;
        public string recorditem;
        public string thumburl;
        public string extinfo;
        public string sourceusername;
        public string sourcedisplayname;
        public string commenturl;

        [XmlElement("appattach")]
        public Appattach appattach;
        public string md5;
    }

    [System.Reflection.Obfuscation]
    class Appattach
    {
        /// <summary>
        /// totallen stays text, so any size arithmetic must parse it first.
        /// </summary>
        public string totallen;
        public string attachid;
        public string emoticonmd5;
        public string fileext;
        public string cdnattachurl;
        public string encryver;
    }

    [System.Reflection.Obfuscation]
    class AppInfo
    {
        public string version;
        public string appname;
    }
}
