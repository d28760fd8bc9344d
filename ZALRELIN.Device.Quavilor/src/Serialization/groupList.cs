/*
 * Collection type for PhoneBookGroupItem entries; its constructor forwards the node list to
 * ParseBase<PhoneBookGroupItem>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class groupList : ParseBase<PhoneBookGroupItem>
    {
        public groupList(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
