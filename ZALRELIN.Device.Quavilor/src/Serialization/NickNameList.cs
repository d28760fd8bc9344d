/*
 * Collection type for NormalData nickname entries; its constructor forwards the node list to
 * ParseBase<NormalData>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class NickNameList : ParseBase<NormalData>
    {
        public NickNameList(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
