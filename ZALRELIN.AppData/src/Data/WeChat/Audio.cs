/*
 * Maps a <msg> XML document holding a <voicemsg> element for XmlSerializer; length, format and
 * forward flag come from that element's attributes and are kept as unparsed strings.
 */
using System.Xml.Serialization;

using ZALRELIN.Device;

namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("msg")]
    class Audio : DataRecord
    {
        [XmlElement("voicemsg")]
        public VoiceMsg voicemsg;
    }

    [System.Reflection.Obfuscation]
    class VoiceMsg
    {
        [XmlAttribute]
        public string voicelength;
        [XmlAttribute]
        public string voiceformat;
        [XmlAttribute]
        public string forwardflag;
    }
}
