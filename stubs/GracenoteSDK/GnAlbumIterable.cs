// Stand-in for the Gracenote SDK album list.
using System.Collections.Generic;

namespace GracenoteSDK
{
	public class GnAlbumIterable
	{
		internal readonly List<GnAlbum> List = new List<GnAlbum>();

		public int count()
		{
			return List.Count;
		}

		public GnAlbumEnumerator GetEnumerator()
		{
			return new GnAlbumEnumerator(List);
		}
	}
}
