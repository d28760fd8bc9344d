/*
 * Declares the COM collection of folders: callers read Count, fetch one MAPIFolder through the
 * default dispatch member, or create a child folder with Add. Every call goes straight to the COM
 * object through the runtime, with no managed body.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Microsoft.Office.Interop.Outlook
{
    [ComImport, Guid("00063040-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface _Folders : IEnumerable
    {
        [DispId(80)]
        int Count {[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(80)] get;}
        /// <summary>
        /// Index is marshaled as a VARIANT, so one object argument carries whatever key type the
        /// COM side accepts.
        /// </summary>
        [DispId(0)]
        MAPIFolder this[[In, MarshalAs(UnmanagedType.Struct)] object Index] {[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get;}
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(95)][return: MarshalAs(UnmanagedType.Interface)]
        MAPIFolder Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Type);
    }
}
