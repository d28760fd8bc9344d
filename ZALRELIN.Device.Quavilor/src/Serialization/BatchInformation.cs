/*
 * Collection type whose entries are themselves AppInfoList collections; the constructor forwards
 * its node list to ParseBase<AppInfoList>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class BatchInformation : ParseBase<AppInfoList>
    {
        public BatchInformation(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
