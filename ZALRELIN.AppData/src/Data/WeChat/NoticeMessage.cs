/*
 * Maps a system notice whose root is <sysmsg>, not <msg>, down through <sysmsgtemplate> and
 * <content_template> to lists of links and their members, for XmlSerializer.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

using ZALRELIN.Device;

namespace ZALRELIN.Data.WeChat
{
    [System.Reflection.Obfuscation]
    [XmlRootAttribute("sysmsg")]
    class NoticeMessage : DataRecord
    {
        [XmlElement("sysmsgtemplate")]
        public Sysmsgtemplate sysmsgtemplate;
    }

    [System.Reflection.Obfuscation]
    class Sysmsgtemplate
    {
        [XmlElement("content_template")]
        public Content_template content_template;
    }

    [System.Reflection.Obfuscation]
    class Content_template
    {
        [XmlAttribute]
        public string type;
        public string plain;
        public string template;
        
        /// <summary>
        /// Reads &lt;link_list&gt; as a wrapper with one &lt;link&gt; child per entry; the same
        /// pattern maps &lt;memberlist&gt; with its &lt;member&gt; items below.
        /// </summary>
        [XmlArray("link_list"), XmlArrayItem("link")]
        public List<Link> link;
    }

    [System.Reflection.Obfuscation]
    class Link
    {
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public string type;

        [XmlArray("memberlist"), XmlArrayItem("member")]
        public List<member> memberlist;
    }

    [System.Reflection.Obfuscation]
    class member
    {
        /// <summary>
        /// Read from &lt;username&gt; and &lt;nickname&gt; child elements of each &lt;member&gt;.
        /// </summary>
        public string username;
        public string nickname;
    }
}
