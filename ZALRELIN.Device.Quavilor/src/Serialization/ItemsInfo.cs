/*
 * Collection type whose entries are BatchInformation lists; the constructor forwards its node list
 * to ParseBase<BatchInformation>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class ItemsInfo : ParseBase<BatchInformation>
    {
        public ItemsInfo(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
