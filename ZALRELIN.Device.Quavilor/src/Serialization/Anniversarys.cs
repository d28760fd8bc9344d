/*
 * Collection type for EventDay entries; the constructor hands its XML node list straight to
 * ParseBase<EventDay>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class Anniversarys : ParseBase<EventDay>
    {
        public Anniversarys(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
