/*
 * Collection type for MMSAttachData entries; its constructor forwards an XML node list to
 * ParseBase<MMSAttachData>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class AttachData : ParseBase<MMSAttachData>
    {
        public AttachData(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
