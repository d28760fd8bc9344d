/*
 * Collection type for BatchInfomationItem entries; the constructor forwards its XML node list to
 * ParseBase<BatchInfomationItem>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class ItemsList : ParseBase<BatchInfomationItem>
    {
        public ItemsList(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
