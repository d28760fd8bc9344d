using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// An Outlook distribution list. Late-bound: members are reached through IDispatch by name, so the names must stay Outlook's.
    /// </summary>
    [ComImport, Guid("00063081-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DistListItem
    {
        string DLName { get; set; }

        int MemberCount { get; }

        Recipient GetMember(int Index);
    }
}
