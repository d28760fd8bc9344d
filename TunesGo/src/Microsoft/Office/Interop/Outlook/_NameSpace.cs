/*
 * Declares the COM session object: Logon opens a session, GetDefaultFolder hands out a MAPIFolder
 * for one OlDefaultFolders value, and Logoff ends the session. Every Logon argument is an optional
 * VARIANT, so profile, password, dialog and session choices can all be omitted at the call site.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Microsoft.Office.Interop.Outlook
{
    [ComImport, Guid("00063002-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface _NameSpace
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x210b)][return: MarshalAs(UnmanagedType.Interface)]
        MAPIFolder GetDefaultFolder([In] OlDefaultFolders FolderType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x2106)]
        void Logoff();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x2105)]
        void Logon([In, Optional, MarshalAs(UnmanagedType.Struct)] object Profile, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ShowDialog, [In, Optional, MarshalAs(UnmanagedType.Struct)] object NewSession);
    }
}
