using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows;
namespace TunesGo
{
    [Obfuscation(Exclude = false, ApplyToMembers = true)]
    public enum NameOrder
    {
        GivenFamilyName,//first name first，then last name
        FamilyGivenName//last name first，then first name
    }

    [Obfuscation(Exclude = false, ApplyToMembers = true)]
    public enum NameOrderConfig
    {
        /// <summary>
        /// Auto leaves the order to be resolved at runtime into one of the two NameOrder values.
        /// </summary>
        Auto,
        GivenFamilyName,
        FamilyGivenName
    }
}
