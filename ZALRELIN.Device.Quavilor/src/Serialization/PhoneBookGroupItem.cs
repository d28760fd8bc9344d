/*
 * Plain group entry with GroupName, DisplayGroupName, SyncAccountName, RecordID and Attribute.
 * ContactGroupRecord wraps it and reads DisplayGroupName ahead of GroupName when it is non-empty.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System;
    using System.Reflection;

    [Obfuscation]
    internal class PhoneBookGroupItem
    {
        public string GroupName { get; set; }

        public string SyncAccountName { get; set; }

        public int RecordID { get; set; }

        public string Attribute { get; set; }

        public string DisplayGroupName { get; set; }
    }
}
