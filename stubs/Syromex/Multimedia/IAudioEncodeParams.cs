// Stand-in for the multimedia library's audio encoding settings.
namespace Syromex.Multimedia
{
	public interface IAudioEncodeParams
	{
		uint FourCC { get; set; }
		int SampleRate { get; set; }
		int Bitrate { get; set; }
		int Channels { get; set; }
		bool UseVBR { get; set; }
		int MaxBitrate { get; set; }
		int BitsPerSample { get; set; }
	}
}
