// Stand-in for the Gracenote SDK track enumerator: hasNext tells whether a track follows, next moves to it.
using System.Collections.Generic;

namespace GracenoteSDK
{
	public class GnTrackEnumerator
	{
		private readonly List<GnTrack> list;
		private int index = -1;

		internal GnTrackEnumerator(List<GnTrack> list)
		{
			this.list = list;
		}

		public bool hasNext()
		{
			return index + 1 < list.Count;
		}

		public GnTrack next()
		{
			return list[++index];
		}
	}
}
