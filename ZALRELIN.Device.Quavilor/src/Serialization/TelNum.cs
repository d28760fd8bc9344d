/*
 * Collection type for TelNumbers entries; its constructor forwards the XML node list to
 * ParseBase<TelNumbers>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class TelNum : ParseBase<TelNumbers>
    {
        public TelNum(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
