// Stand-in for an iTunes playlist entry: the id of a track in the library.
namespace Syromex.iTunes
{
	public class PlaylistItem
	{
		internal PlaylistItem(int trackId)
		{
			TrackId = trackId;
		}

		public int TrackId { get; private set; }
	}
}
