/*
 * Collection type for NormalData entries; the constructor forwards its XML node list to
 * ParseBase<NormalData>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class Messenger : ParseBase<NormalData>
    {
        public Messenger(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
