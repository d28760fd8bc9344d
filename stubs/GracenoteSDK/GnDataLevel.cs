// Stand-in for the Gracenote SDK: genre levels.
namespace GracenoteSDK
{
	public enum GnDataLevel
	{
		kDataLevel_1
	}
}
