// Stand-in for the multimedia library's encoding settings.
namespace Syromex.Multimedia
{
	public interface IMediaEncodeParams
	{
		uint FileFourCC { get; set; }
		bool UseTwoPass { get; set; }
		bool DisableVideo { get; set; }
		bool DisableAudio { get; set; }
		IAudioEncodeParams AudioEncodeParams { get; }
	}
}
