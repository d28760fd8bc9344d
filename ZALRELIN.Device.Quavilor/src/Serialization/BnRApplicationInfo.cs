/*
 * String triple for one application entry: its name, version text and identifier, all settable and
 * unchecked.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class BnRApplicationInfo
    {
        public string ApplicationName { get; set; }

        public string ApplicationVersion { get; set; }

        public string ApplicationID { get; set; }
    }
}
