/*
 * Collection type for BundleInfo entries that also carries an ItemsInfo property; the constructor
 * forwards its XML node list to ParseBase<BundleInfo>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class BatchInfomationItem : ParseBase<BundleInfo>
    {
        public BatchInfomationItem(XmlNodeList nodes) : base(nodes)
        {
        }

        public ItemsInfo ItemsInfo { get; set; }
    }
}
