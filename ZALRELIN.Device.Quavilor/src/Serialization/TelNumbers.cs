/*
 * Phone-number entry with shortcut, type, number and type text, all strings; both TelNum and
 * Receivers collect it.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class TelNumbers
    {
        public string TelShortCut { get; set; }

        public string TelType { get; set; }

        public string TelNum { get; set; }

        public string TypeString { get; set; }
    }
}
