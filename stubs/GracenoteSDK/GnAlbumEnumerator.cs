// Stand-in for the Gracenote SDK album enumerator: hasNext moves to the next album.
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
			return ++index < list.Count;
		}

		public GnAlbum Current
		{
			get { return list[index]; }
		}

		public GnAlbum next()
		{
			return Current;
		}
	}
}
