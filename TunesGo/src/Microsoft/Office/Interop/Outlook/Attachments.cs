using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// The attachments of an Outlook item. Late-bound: members are reached through IDispatch by name, so the names must stay Outlook's.
    /// </summary>
    [ComImport, Guid("0006303C-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Attachments : System.Collections.IEnumerable
    {
    }
}
