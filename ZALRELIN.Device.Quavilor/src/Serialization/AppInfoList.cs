/*
 * Collection type over BnRApplicationInfo entries; the constructor only forwards its XML node list
 * to ParseBase<BnRApplicationInfo>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class AppInfoList : ParseBase<BnRApplicationInfo>
    {
        public AppInfoList(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
