// Stand-in for Xamarin.Mac's Foundation.NSArray: an ordered list of plist values.
using System.Collections.Generic;

namespace Foundation
{
	public class NSArray : NSObject
	{
		internal readonly List<NSObject> Items = new List<NSObject>();

		public int Count
		{
			get { return Items.Count; }
		}
	}
}
