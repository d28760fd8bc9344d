/*
 * Collection type for TelNumbers entries, like TelNum; the constructor forwards its node list to
 * ParseBase<TelNumbers>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class Receivers : ParseBase<TelNumbers>
    {
        public Receivers(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
