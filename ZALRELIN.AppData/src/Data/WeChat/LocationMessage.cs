/*
 * Maps a <msg> document with a <location> element whose coordinates, scale, label and place name
 * are attributes, kept as text.
 */
using System.Xml.Serialization;

using ZALRELIN.Device;

namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("msg")]
    class LocationMessage : DataRecord
    {
        [XmlElement("location")]
        public Location location;
    }

    [System.Reflection.Obfuscation]
    class Location
    {
        /// <summary>
        /// x and y stay strings, so any numeric use needs parsing first.
        /// </summary>
        [XmlAttribute]
        public string x;
        [XmlAttribute]
        public string y;
        [XmlAttribute]
        public string scale;
        [XmlAttribute]
        public string label;
        [XmlAttribute]
        public string maptype;
        [XmlAttribute]
        public string poiname;
        [XmlAttribute]
        public string fromusername;
    }
}
