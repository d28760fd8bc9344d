// Stand-in for the multimedia library's encoding settings.
namespace Syromex.Multimedia.Converter
{
	internal class MediaEncodeParams : IMediaEncodeParams
	{
		private readonly AudioEncodeParams audio = new AudioEncodeParams();

		public uint FileFourCC { get; set; }
		public bool UseTwoPass { get; set; }
		public bool DisableVideo { get; set; }
		public bool DisableAudio { get; set; }

		public IAudioEncodeParams AudioEncodeParams
		{
			get { return audio; }
		}
	}
}
