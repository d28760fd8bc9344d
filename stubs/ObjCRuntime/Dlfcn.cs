// Stand-in for Xamarin.Mac's ObjCRuntime.Dlfcn (the host's dynamic loader): hands on to libdl's dlopen.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ObjCRuntime
{
	public static class Dlfcn
	{
		[DllImport("libdl.so.2", EntryPoint = "dlopen")]
		private static extern IntPtr native_dlopen(string path, int mode);

		/// <summary>Loads a shared library; IntPtr.Zero when the file is missing or cannot be loaded.</summary>
		public static IntPtr dlopen(string path, int mode)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return IntPtr.Zero;
			}
			try
			{
				// RTLD_NOW (2) when the caller gives no mode
				return native_dlopen(path, mode == 0 ? 2 : mode);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("Dlfcn.dlopen " + path + ": " + e.Message);
				return IntPtr.Zero;
			}
		}
	}
}
