// Stand-in for the Gracenote SDK: per-file progress states.
namespace GracenoteSDK
{
	public enum GnMusicIdFileCallbackStatus
	{
		kMusicIdFileCallbackStatusProcessingComplete
	}
}
