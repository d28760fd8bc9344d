// Stand-in for the iTunes library's playlists.
using System.Collections;
using System.Collections.Generic;

namespace Syromex.iTunes
{
	public class PlaylistCollection : IEnumerable<Playlist>
	{
		internal readonly List<Playlist> List = new List<Playlist>();

		/// <summary>The library's built-in Tones list, or null when the library has none.</summary>
		public Playlist Tones
		{
			get { return List.Find(p => p.Kind == PlaylistKind.Standard && p.Name == "Tones"); }
		}

		public IEnumerator<Playlist> GetEnumerator()
		{
			return List.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
