// Stand-in for the Gracenote SDK: per-file progress states (the stand-in reports none).
namespace GracenoteSDK
{
	public enum GnMusicIdFileCallbackStatus
	{
	}
}
