// Stand-in for the multimedia library's player states.
namespace Syromex.Multimedia
{
	public enum MediaPlayerStatus
	{
		Stopped,
		Playing,
		Paused
	}
}
