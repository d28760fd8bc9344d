/*
 * Raw call-log entry with number and address strings, date and duration as longs, an integer type
 * and contact id, the contact name and a read flag. CalllogRecord reads these values through typed
 * properties.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    public class CallLog
    {
        [Obfuscation]
        public string number { get; set; }

        [Obfuscation]
        public string address { get; set; }

        [Obfuscation]
        public long date { get; set; }

        [Obfuscation]
        public long duration { get; set; }

        [Obfuscation]
        public int type { get; set; }

        [Obfuscation]
        public int contactid { get; set; }

        [Obfuscation]
        public string name { get; set; }

        [Obfuscation]
        public bool read { get; set; }
    }
}
