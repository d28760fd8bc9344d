/*
 * Public collection type for CallLog entries; the constructor forwards its XML node list to
 * ParseBase<CallLog>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    public class CallLogs : ParseBase<CallLog>
    {
        public CallLogs(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
