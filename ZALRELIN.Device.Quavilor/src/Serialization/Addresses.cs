/*
 * Mutable string-only record for one address entry: country, region, locality, street, extension,
 * PO box and postal code, plus DomesticType, Type and TypeString. None of these values is parsed
 * or checked here.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System;
    using System.Reflection;

    [Obfuscation]
    internal class Addresses
    {
        public string DomesticType { get; set; }
        public string AddrCountry { get; set; }
        public string AddrRegion { get; set; }
        public string AddrLocality { get; set; }
        public string AddrStreet { get; set; }
        public string AddrExt { get; set; }
        public string AddrPobox { get; set; }
        public string AddrPostalCode { get; set; }
        public string Type { get; set; }
        public string TypeString { get; set; }
    }
}
