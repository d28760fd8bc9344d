using ZALRELIN.Device;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>A song sent to another device together with the playlist it is in there.</summary>
    public class ExportPlaylistMedia
    {
        public ExportPlaylistMedia(IPlayableMedia media, IPlaylist playlist)
        {
            Media = media;
            Playlist = playlist;
        }

        public IPlayableMedia Media { get; private set; }

        public IPlaylist Playlist { get; private set; }

        /// <summary>The same song of the same playlist is one item.</summary>
        public override bool Equals(object obj)
        {
            ExportPlaylistMedia other = obj as ExportPlaylistMedia;
            return other != null && other.Media == Media && other.Playlist == Playlist;
        }

        public override int GetHashCode()
        {
            return Media == null ? 0 : Media.GetHashCode();
        }
    }
}
