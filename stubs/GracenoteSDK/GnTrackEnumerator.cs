// Stand-in for the Gracenote SDK track enumerator: hasNext moves to the next track.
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
			return ++index < list.Count;
		}

		public GnTrack Current
		{
			get { return list[index]; }
		}
	}
}
