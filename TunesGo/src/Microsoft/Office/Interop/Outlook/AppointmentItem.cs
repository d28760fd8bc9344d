using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// An Outlook calendar item. Late-bound: members are reached through IDispatch by name, so the names must stay Outlook's.
    /// </summary>
    [ComImport, Guid("00063033-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface AppointmentItem : _AppointmentItem
    {
    }
}
