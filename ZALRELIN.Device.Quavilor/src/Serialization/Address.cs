/*
 * Collection type for Addresses entries; its constructor passes an XML node list unchanged to
 * ParseBase<Addresses>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class Address : ParseBase<Addresses>
    {
        public Address(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
