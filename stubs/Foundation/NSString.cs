// Stand-in for Xamarin.Mac's Foundation.NSString: a managed string.
namespace Foundation
{
	public class NSString : NSObject
	{
		private readonly string value;

		public NSString(string value)
		{
			this.value = value ?? string.Empty;
		}

		public override string ToString()
		{
			return value;
		}

		public override bool Equals(object obj)
		{
			NSString other = obj as NSString;
			return other != null && other.value == value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		public static explicit operator string(NSString s)
		{
			return s == null ? null : s.value;
		}
	}
}
