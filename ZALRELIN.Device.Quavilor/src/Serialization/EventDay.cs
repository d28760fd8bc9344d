/*
 * All-string record for one dated event, holding type and type text, the date as both Date and
 * DateTimeString, and a DateType, none of them parsed here.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System;
    using System.Reflection;

    [Obfuscation]
    internal class EventDay
    {
        public string Type { get; set; }

        public string TypeString { get; set; }

        public string DateTimeString { get; set; }

        public string Date { get; set; }

        public string DateType { get; set; }
    }
}
