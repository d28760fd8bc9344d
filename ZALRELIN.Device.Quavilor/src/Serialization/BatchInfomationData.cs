/*
 * Holds one ItemsList; under ParseXMLContent it is built from the root's child element named
 * ItemsList.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class BatchInfomationData
    {
        public ItemsList ItemsList { get; set; }
    }
}
