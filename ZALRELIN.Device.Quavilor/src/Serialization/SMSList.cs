/*
 * Collection type for SMSStoreItem entries; its constructor forwards the XML node list to
 * ParseBase<SMSStoreItem>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class SMSList : ParseBase<SMSStoreItem>
    {
        public SMSList(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
