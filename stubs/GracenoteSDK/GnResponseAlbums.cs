// Stand-in for the Gracenote SDK album results of a lookup.
namespace GracenoteSDK
{
	public class GnResponseAlbums
	{
		private readonly GnAlbumIterable albums = new GnAlbumIterable();

		public GnAlbumIterable Albums
		{
			get { return albums; }
		}
	}
}
