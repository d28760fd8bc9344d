// Stand-in for the Gracenote SDK album result.
namespace GracenoteSDK
{
	public class GnAlbum
	{
		private readonly GnTitle title = new GnTitle();
		private readonly GnArtist artist = new GnArtist();
		private readonly GnTrackIterable tracks = new GnTrackIterable();
		private readonly GnTrackIterable tracksMatched = new GnTrackIterable();
		internal string GenreName;

		public GnTitle Title
		{
			get { return title; }
		}

		public GnArtist Artist
		{
			get { return artist; }
		}

		public string Year { get; internal set; }

		public string Genre(GnDataLevel level)
		{
			return GenreName;
		}

		public GnTrackIterable Tracks
		{
			get { return tracks; }
		}

		public GnTrackIterable TracksMatched
		{
			get { return tracksMatched; }
		}
	}
}
