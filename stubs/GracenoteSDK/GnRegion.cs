// Stand-in for the Gracenote SDK: metadata regions.
namespace GracenoteSDK
{
	public enum GnRegion
	{
		kRegionDefault
	}
}
