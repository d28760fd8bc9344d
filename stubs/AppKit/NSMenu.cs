// Stand-in for Xamarin.Mac's AppKit.NSMenu (the type of NSApplication.MainMenu).
namespace AppKit
{
	public class NSMenu : Foundation.NSObject
	{
	}
}
