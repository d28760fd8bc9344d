// Stand-in for the Gracenote SDK track of an album result.
namespace GracenoteSDK
{
	public class GnTrack
	{
		private readonly GnTitle title = new GnTitle();
		private readonly GnArtist artist = new GnArtist();

		public GnTitle Title
		{
			get { return title; }
		}

		public GnArtist Artist
		{
			get { return artist; }
		}

		public string TrackNumber { get; internal set; }
	}
}
