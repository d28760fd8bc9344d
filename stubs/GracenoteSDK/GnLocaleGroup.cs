// Stand-in for the Gracenote SDK: locale groups.
namespace GracenoteSDK
{
	public enum GnLocaleGroup
	{
		kLocaleGroupMusic
	}
}
