using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Outlook's application object. Late-bound: members are reached through IDispatch by name, so the names must stay Outlook's.
    /// </summary>
    [ComImport, Guid("00063001-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Application
    {
        NameSpace GetNamespace(string Type);

        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateItem(OlItemType ItemType);
    }
}
