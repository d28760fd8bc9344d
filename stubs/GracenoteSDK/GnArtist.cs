// Stand-in for the Gracenote SDK artist.
namespace GracenoteSDK
{
	public class GnArtist
	{
		private readonly GnName name = new GnName();

		public GnName Name
		{
			get { return name; }
		}
	}
}
