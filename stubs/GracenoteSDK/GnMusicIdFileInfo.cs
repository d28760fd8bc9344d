// Stand-in for the Gracenote SDK file entry: takes the PCM audio of the fingerprint and holds the lookup result.
namespace GracenoteSDK
{
	public class GnMusicIdFileInfo
	{
		/// <summary>Seconds of audio after which a fingerprint is complete.</summary>
		private const int FingerprintSeconds = 10;
		private readonly GnResponseAlbums albumResponse = new GnResponseAlbums();
		private GnMusicIdFileInfoStatus status = GnMusicIdFileInfoStatus.kMusicIdFileInfoStatusUnprocessed;
		private long bytesNeeded;
		private long bytesWritten;

		internal GnMusicIdFileInfo(string identifier)
		{
			Identifier = identifier;
		}

		public string Identifier { get; private set; }

		public string FileName { get; set; }

		public GnResponseAlbums AlbumResponse
		{
			get { return albumResponse; }
		}

		public GnMusicIdFileInfoStatus Status()
		{
			return status;
		}

		internal void SetStatus(GnMusicIdFileInfoStatus value)
		{
			status = value;
		}

		public void FingerprintBegin(uint sampleRate, uint bitsPerSample, uint channels)
		{
			bytesNeeded = (long)sampleRate * bitsPerSample / 8 * channels * FingerprintSeconds;
			bytesWritten = 0;
		}

		/// <summary>True once enough audio has been written.</summary>
		public bool FingerprintWrite(byte[] audioData, uint audioDataSize)
		{
			bytesWritten += audioDataSize;
			return bytesWritten >= bytesNeeded;
		}

		public void FingerprintEnd()
		{
		}
	}
}
