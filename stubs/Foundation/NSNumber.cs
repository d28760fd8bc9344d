// Stand-in for Xamarin.Mac's Foundation.NSNumber: a boxed number or boolean.
using System;
using System.Globalization;

namespace Foundation
{
	public class NSNumber : NSObject
	{
		internal readonly object Value;

		public NSNumber(double value)
		{
			Value = value;
		}

		public NSNumber(long value)
		{
			Value = value;
		}

		public NSNumber(bool value)
		{
			Value = value;
		}

		public override string ToString()
		{
			return Convert.ToString(Value, CultureInfo.InvariantCulture);
		}
	}
}
