// Stand-in for the entries of an iTunes playlist.
using System.Collections;
using System.Collections.Generic;

namespace Syromex.iTunes
{
	public class PlaylistItemCollection : IEnumerable<PlaylistItem>
	{
		private readonly List<PlaylistItem> items = new List<PlaylistItem>();

		internal void Add(PlaylistItem item)
		{
			items.Add(item);
		}

		public int Count
		{
			get { return items.Count; }
		}

		public bool Remove(int trackId)
		{
			return items.RemoveAll(i => i.TrackId == trackId) > 0;
		}

		public IEnumerator<PlaylistItem> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
