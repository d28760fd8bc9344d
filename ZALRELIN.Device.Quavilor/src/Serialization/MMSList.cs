/*
 * Collection type for MMSStoreItem entries; its constructor forwards the XML node list to
 * ParseBase<MMSStoreItem>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class MMSList : ParseBase<MMSStoreItem>
    {
        public MMSList(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
