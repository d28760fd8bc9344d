/*
 * Contact export destinations, numbered 0 to 4 in declaration order, from OutlookExpress through
 * Device.
 */
using System.Reflection;

namespace TunesGo.DeviceRes.Information.Contact
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ExportDetailType
    {
        OutlookExpress,
        ExportToAddressBook,
        ExportToWindowsMail,
        CSV,
        Device
    }
}
