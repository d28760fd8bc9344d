// Stand-in for the multimedia library's audio encoding settings.
namespace Syromex.Multimedia.Converter
{
	internal class AudioEncodeParams : IAudioEncodeParams
	{
		public uint FourCC { get; set; }
		public int SampleRate { get; set; }
		public int Bitrate { get; set; }
		public int Channels { get; set; }
		public bool UseVBR { get; set; }
		public int MaxBitrate { get; set; }
		public int BitsPerSample { get; set; }
	}
}
