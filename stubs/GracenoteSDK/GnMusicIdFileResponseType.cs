// Stand-in for the Gracenote SDK: what a lookup answers with.
namespace GracenoteSDK
{
	public enum GnMusicIdFileResponseType
	{
		kResponseAlbums
	}
}
