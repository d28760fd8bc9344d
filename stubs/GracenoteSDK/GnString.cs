// Stand-in for the Gracenote SDK: a string result.
namespace GracenoteSDK
{
	public class GnString
	{
		private readonly string value;

		internal GnString(string value)
		{
			this.value = value;
		}

		public string c_str()
		{
			return value;
		}
	}
}
