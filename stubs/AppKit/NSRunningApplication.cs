// Stand-in for Xamarin.Mac's AppKit.NSRunningApplication: the processes named by the last part of a bundle id ("com.apple.iTunes" -> iTunes).
using System.Diagnostics;
using System.Linq;

namespace AppKit
{
	public class NSRunningApplication : Foundation.NSObject
	{
		private readonly Process process;

		private NSRunningApplication(Process process)
		{
			this.process = process;
		}

		public static NSRunningApplication[] GetRunningApplications(string bundleIdentifier)
		{
			string name = bundleIdentifier.Substring(bundleIdentifier.LastIndexOf('.') + 1);
			return Process.GetProcessesByName(name).Select(p => new NSRunningApplication(p)).ToArray();
		}

		public bool Terminate()
		{
			if (process.HasExited)
			{
				return false;
			}
			process.Kill();
			return true;
		}
	}
}
