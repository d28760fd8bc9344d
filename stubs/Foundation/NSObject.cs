// Stand-in for Xamarin.Mac's Foundation.NSObject: the base of the plist values below.
namespace Foundation
{
	public class NSObject
	{
	}
}
