// Stand-in for the Gracenote SDK name.
namespace GracenoteSDK
{
	public class GnName
	{
		public string Display { get; internal set; }
	}
}
