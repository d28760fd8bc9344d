// Stand-in for the Gracenote SDK: the result of one file's lookup.
namespace GracenoteSDK
{
	public enum GnMusicIdFileInfoStatus
	{
		kMusicIdFileInfoStatusUnprocessed,
		kMusicIdFileInfoStatusResultNone,
		kMusicIdFileInfoStatusSingle,
		kMusicIdFileInfoStatusMultiple
	}
}
