/*
 * Maps a <msg> document with the same layout as FileInfoMessage, reusing FileInfoAppMsg and
 * AppInfo, so both types read identical XML.
 */
using System.Xml.Serialization;

using ZALRELIN.Device;

namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("msg")]
    class ForwardPublicNewsMessage : DataRecord
    {
        [XmlElement("appmsg")]
        public FileInfoAppMsg appMsg;
        public string fromusername;
        public string scene;

        [XmlElement("appinfo")]
        public AppInfo appInfo;
        public string commenturl;
    }
}
