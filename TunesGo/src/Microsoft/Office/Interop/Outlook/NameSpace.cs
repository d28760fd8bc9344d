using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// The Outlook MAPI namespace. Late-bound: members are reached through IDispatch by name, so the names must stay Outlook's.
    /// </summary>
    [ComImport, Guid("00063002-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface NameSpace : _NameSpace
    {
    }
}
