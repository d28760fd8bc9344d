/*
 * Declares the COM collection of a folder's items. Add creates an item, Restrict returns a
 * filtered Items collection for a filter string, Sort orders by a property name, and
 * IncludeRecurrences is a read-write flag. All calls pass straight through to the COM object.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Microsoft.Office.Interop.Outlook
{
    [ComImport, DefaultMember("Item"), Guid("00063041-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface _Items : IEnumerable
    {
        /// <summary>
        /// The new item comes back as a plain object marshaled from IDispatch, so the caller must
        /// cast it to the item interface it expects before using typed members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(95)][return: MarshalAs(UnmanagedType.IDispatch)]
        object Add([In, Optional, MarshalAs(UnmanagedType.Struct)] object Type);
        [DispId(80)]
        int Count {[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(80)] get;}
        [DispId(0xce)]
        bool IncludeRecurrences {[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0xce)] get;[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0xce)][param: In] set;}
        /// <summary>
        /// The filter goes over as a BSTR, and the result is a separate Items interface rather than
        /// this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(100)][return: MarshalAs(UnmanagedType.Interface)]
        Items Restrict([In, MarshalAs(UnmanagedType.BStr)] string Filter);
        /// <summary>
        /// Descending is an optional VARIANT, so callers may leave it out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(97)]
        void Sort([In, MarshalAs(UnmanagedType.BStr)] string Property, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Descending);
    }
}
