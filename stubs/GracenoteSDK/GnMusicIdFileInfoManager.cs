// Stand-in for the Gracenote SDK list of files to look up.
using System.Collections.Generic;

namespace GracenoteSDK
{
	public class GnMusicIdFileInfoManager
	{
		internal readonly List<GnMusicIdFileInfo> List = new List<GnMusicIdFileInfo>();

		public GnMusicIdFileInfo Add(string uniqueIdentifier)
		{
			GnMusicIdFileInfo info = new GnMusicIdFileInfo(uniqueIdentifier);
			List.Add(info);
			return info;
		}
	}
}
