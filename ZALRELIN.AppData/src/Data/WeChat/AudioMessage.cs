/*
 * Maps a <msg> document with voipinvitemsg, voipextinfo and voiplocalinfo child elements for
 * XmlSerializer.
 */
using System.Xml.Serialization;

using ZALRELIN.Device;

namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("msg")]
    class AudioMessage : DataRecord
    {
        [XmlElement("voipinvitemsg")]
        public Voipinvitemsg voipinvitemsg;

        [XmlElement("voipextinfo")]
        public Voipextinfo voipextinfo;

        [XmlElement("voiplocalinfo")]
        public Voiplocalinfo voiplocalinfo;
    }

    [System.Reflection.Obfuscation]
    class Voipinvitemsg
    {
        /// <summary>
        /// Fields without an attribute are read from child elements of the same case-sensitive name
        /// and stay strings.
        /// </summary>
        public string roomid;
        public string key;
        public string status;
        public string invitetype;
    }

    [System.Reflection.Obfuscation]
    class Voipextinfo
    {
        public string recvtime;
    }

    [System.Reflection.Obfuscation]
    class Voiplocalinfo
    {
        public string wordingtype;
        public string duration;
    }
}
