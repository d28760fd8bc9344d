// Stand-in for the Gracenote SDK file-lookup callbacks.
namespace GracenoteSDK
{
	public abstract class GnMusicIdFileEventsDelegate : GnStatusEventsDelegate
	{
		public abstract void MusicIdFileStatusEvent(GnMusicIdFileInfo fileinfo, GnMusicIdFileCallbackStatus status, uint currentFile, uint totalFiles, IGnCancellable canceller);

		public abstract void GatherFingerprint(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller);

		public abstract void GatherMetadata(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller);

		public abstract void MusicIdFileAlbumResult(GnResponseAlbums albumResult, uint currentAlbum, uint totalAlbums, IGnCancellable canceller);

		public abstract void MusicIdFileMatchResult(GnResponseDataMatches matchesResult, uint currentAlbum, uint totalAlbums, IGnCancellable canceller);

		public abstract void MusicIdFileResultNotFound(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller);

		public abstract void MusicIdFileComplete(GnError completeError);
	}
}
