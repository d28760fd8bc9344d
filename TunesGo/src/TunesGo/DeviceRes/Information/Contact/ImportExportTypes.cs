/*
 * Contact import and export formats with explicit values 0 to 5, so stored or compared numbers
 * stay fixed if members are reordered.
 */
using System.Reflection;

namespace TunesGo.DeviceRes.Information.Contact
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ImportExportTypes
    {
        OutLookOffice = 0,
        OutLookExpress = 1,
        WindowsMail = 2,
        VCard=3,
        CSV = 4,
        Device =5,
    }
}
