/*
 * Collection type for GroupMacthItem entries; the constructor forwards its XML node list to
 * ParseBase<GroupMacthItem>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class matchList : ParseBase<GroupMacthItem>
    {
        public matchList(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
