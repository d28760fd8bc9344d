/*
 * Holds RecordID, PB_ID and GROUP_ID as ints plus a bChanged flag, with no checks on any of them.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class GroupMacthItem
    {
        public bool bChanged { get; set; }

        public int RecordID { get; set; }

        public int PB_ID { get; set; }

        public int GROUP_ID { get; set; }
    }
}
