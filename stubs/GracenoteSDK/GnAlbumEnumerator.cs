// Stand-in for the Gracenote SDK album enumerator: hasNext tells whether an album follows, next moves to it.
using System.Collections.Generic;

namespace GracenoteSDK
{
	public class GnAlbumEnumerator
	{
		private readonly List<GnAlbum> list;
		private int index = -1;

		internal GnAlbumEnumerator(List<GnAlbum> list)
		{
			this.list = list;
		}

		public bool hasNext()
		{
			return index + 1 < list.Count;
		}

		public GnAlbum next()
		{
			return list[++index];
		}
	}
}
