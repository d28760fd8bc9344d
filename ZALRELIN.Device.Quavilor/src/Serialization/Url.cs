/*
 * Collection type for NormalData entries; the constructor forwards its node list to
 * ParseBase<NormalData>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class Url : ParseBase<NormalData>
    {
        public Url(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
