/*
 * Holds one sync account's name and serves as the entry type of syncAccountList.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class SyncAccountInfo
    {
        public string Name { get; set; }
    }
}
