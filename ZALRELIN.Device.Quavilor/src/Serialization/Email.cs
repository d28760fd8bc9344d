/*
 * Collection type for NormalData entries; its constructor forwards the XML node list to
 * ParseBase<NormalData>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class Email : ParseBase<NormalData>
    {
        public Email(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
