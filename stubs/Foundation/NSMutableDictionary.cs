// Stand-in for Xamarin.Mac's Foundation.NSMutableDictionary.
namespace Foundation
{
	public class NSMutableDictionary : NSDictionary
	{
		public void Add(NSObject key, NSObject value)
		{
			Entries[key.ToString()] = value;
		}
	}
}
