namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// Organisation entries for a contact.
    /// </summary>
    [Obfuscation]
    internal class CompanyList : ParseBase<Organization>
    {
        public CompanyList(XmlNodeList nodes) : base(nodes)
        {
        }
    }
}
