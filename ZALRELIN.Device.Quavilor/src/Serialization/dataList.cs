/*
 * Collection type for PhonebookItem entries; the constructor forwards its XML node list to
 * ParseBase<PhonebookItem>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class dataList : ParseBase<PhonebookItem>
    {
        public dataList(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
