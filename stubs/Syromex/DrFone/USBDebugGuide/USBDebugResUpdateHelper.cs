// Stand-in for the USB-debugging guide's resource updater: its update server cannot be reached, so the bundled guide stays as it is.
using System.Diagnostics;

namespace Syromex.DrFone.USBDebugGuide
{
	public static class USBDebugResUpdateHelper
	{
		public static void Check()
		{
			Trace.WriteLine("USBDebugResUpdateHelper.Check: no update available");
		}
	}
}
