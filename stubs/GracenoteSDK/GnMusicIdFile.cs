// Stand-in for the Gracenote SDK file lookup: the Gracenote service cannot be reached, so every file ends with no result.
namespace GracenoteSDK
{
	public class GnMusicIdFile
	{
		private readonly GnMusicIdFileEventsDelegate events;
		private readonly GnMusicIdFileInfoManager fileInfos = new GnMusicIdFileInfoManager();

		public GnMusicIdFile(GnUser user, GnMusicIdFileEventsDelegate events)
		{
			this.events = events;
		}

		public GnMusicIdFileInfoManager FileInfos
		{
			get { return fileInfos; }
		}

		public void DoTrackId(GnMusicIdFileProcessType processType, GnMusicIdFileResponseType responseType)
		{
			uint total = (uint)fileInfos.List.Count;
			for (int i = 0; i < fileInfos.List.Count; i++)
			{
				GnMusicIdFileInfo info = fileInfos.List[i];
				info.SetStatus(GnMusicIdFileInfoStatus.kMusicIdFileInfoStatusResultNone);
				if (events != null)
				{
					events.MusicIdFileResultNotFound(info, (uint)i + 1, total, null);
				}
			}
			if (events != null)
			{
				events.MusicIdFileComplete(null);
			}
		}
	}
}
