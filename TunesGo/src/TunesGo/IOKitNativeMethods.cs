/*
 * Native bindings for macOS power assertions. IOPMAssertionCreateWithName takes its type and name
 * as CoreFoundation string references built by CFStringCreateWithCharacters, and hands back an id
 * that IOPMAssertionRelease later frees. Both report kern_return_t, where SUCCESS is 0.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows;
namespace TunesGo
{
    //
    // Summary:
    //     iOS device return value
    public enum kern_return_t : uint
    {
        /// <summary>
        /// Success
        /// </summary>
        SUCCESS = 0,
        /// <summary>
        /// Specified address is not currently valid.
        /// </summary>
        INVALID_ADDRESS = 1,
        /// <summary>
        /// General error
        /// </summary>
        Error = 3758097084u,
        /// <summary>
        /// Time limit on operation has completed.
        /// </summary>
        Timeout = 3758097110u
    }

    static class IOKitNativeMethods
    {
        /// <summary>
        /// Library paths are absolute framework paths rather than DLL names, so these imports only
        /// resolve where those frameworks exist at those locations.
        /// </summary>
        public const string IOKitDll = @"/System/Library/Frameworks/IOKit.framework/IOKit";
        public const string CoreFoundationDll = @"/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

        /// <summary>
        /// Level passed to IOPMAssertionCreateWithName to turn an assertion on.
        /// </summary>
        public const uint kIOPMAssertionLevelOn = 255;
        /// <summary>
        /// Public static slot for the assertion id, starting at 0; every caller reads and writes
        /// the same value, so a second create overwrites an id not yet released.
        /// </summary>
        public static uint AssertionID = 0;

        /// <summary>
        /// The new id comes back through the out parameter; keep it for IOPMAssertionRelease, since
        /// a created assertion stays active until released.
        /// </summary>
        [DllImport(IOKitDll,EntryPoint= "IOPMAssertionCreateWithName")]
        public static extern kern_return_t IOPMAssertionCreateWithName(IntPtr AssertionType, uint AssertionLevel, IntPtr AssertionName, out uint AssertionID);

        [DllImport(IOKitDll, EntryPoint = "IOPMAssertionRelease")]
        public static extern kern_return_t IOPMAssertionRelease(uint AssertionID);

        /// <summary>
        /// Builds a CoreFoundation string from a managed string marshaled as UTF-16; numChars must
        /// be the character count, for example 5 for "Hello".
        /// </summary>
        [DllImport(CoreFoundationDll, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CFStringCreateWithCharacters(IntPtr alloc, [MarshalAs(UnmanagedType.LPWStr)] string chars, int numChars);
    }
}
