/*
 * Collection type for SyncAccountInfo entries; the constructor forwards its XML node list
 * unchanged to ParseBase<SyncAccountInfo>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class syncAccountList : ParseBase<SyncAccountInfo>
    {
        public syncAccountList(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
