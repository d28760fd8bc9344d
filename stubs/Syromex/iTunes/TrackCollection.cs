// Stand-in for the iTunes library's track list.
using System.Collections;
using System.Collections.Generic;

namespace Syromex.iTunes
{
	public class TrackCollection : IEnumerable<Track>
	{
		private readonly List<Track> tracks = new List<Track>();

		internal void Add(Track track)
		{
			tracks.Add(track);
		}

		public int Count
		{
			get { return tracks.Count; }
		}

		public Track Find(int trackId)
		{
			return tracks.Find(t => t.TrackId == trackId);
		}

		public bool Remove(int trackId)
		{
			return tracks.RemoveAll(t => t.TrackId == trackId) > 0;
		}

		public IEnumerator<Track> GetEnumerator()
		{
			return tracks.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
