/*
 * String-only organization entry with name, department, position, Type and TypeString; CompanyList
 * collects these.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System;
    using System.Reflection;

    [Obfuscation]
    internal class Organization
    {
        public string Name { get; set; }

        public string Department { get; set; }

        public string Position { get; set; }

        public string TypeString { get; set; }

        public string Type { get; set; }
    }
}
