/*
 * Collection type for NormalData memo entries; the constructor forwards its XML node list to
 * ParseBase<NormalData>.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    [Obfuscation]
    internal class MemoList : ParseBase<NormalData>
    {
        public MemoList(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
