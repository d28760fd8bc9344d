// Stand-in for the Gracenote SDK track list of an album.
using System.Collections.Generic;

namespace GracenoteSDK
{
	public class GnTrackIterable
	{
		internal readonly List<GnTrack> List = new List<GnTrack>();

		public GnTrackEnumerator GetEnumerator()
		{
			return new GnTrackEnumerator(List);
		}
	}
}
