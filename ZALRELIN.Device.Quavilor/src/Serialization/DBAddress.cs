/*
 * Two-field row holding an address string and its integer _id.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class DBAddress
    {
        public string address { get; set; }

        public int _id { get; set; }
    }
}
