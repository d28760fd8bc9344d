// Stand-in for the Gracenote SDK title.
namespace GracenoteSDK
{
	public class GnTitle
	{
		public string Display { get; internal set; }
	}
}
