/*
 * Native callback type using cdecl; it gets user data by reference and returns an int. Keep the
 * delegate referenced while native code may call it, or the garbage collector can reclaim it.
 */
using System.Runtime.InteropServices;

namespace WSRootClient
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int PFN_ROOT_CALLBACK_PROC(ref RootUserData puser_data);
}
