/*
 * Root of a phone-book payload with contact, group, group-match and sync-account collections.
 * ParseXMLContent builds each one from the root child element of the same name, or leaves it null
 * if that element is absent.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class PhoneBookData
    {
        public dataList dataList { get; set; }

        public groupList groupList { get; set; }

        public matchList matchList { get; set; }

        public syncAccountList syncAccountList { get; set; }
    }
}
