// Stand-in for Xamarin.Mac's AppKit.NSApplication: this host has no native menu bar.
namespace AppKit
{
	public class NSApplication : Foundation.NSObject
	{
		private static readonly NSApplication sharedApplication = new NSApplication();

		public static NSApplication SharedApplication
		{
			get { return sharedApplication; }
		}

		public NSMenu MainMenu
		{
			get { return null; }
		}
	}
}
