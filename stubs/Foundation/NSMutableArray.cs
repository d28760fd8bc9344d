// Stand-in for Xamarin.Mac's Foundation.NSMutableArray.
namespace Foundation
{
	public class NSMutableArray : NSArray
	{
		public void Add(NSObject obj)
		{
			Items.Add(obj);
		}
	}
}
