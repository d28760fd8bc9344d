using ZALRELIN.Device;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>
    /// A song of the phone as matched in the iTunes library: the track of the same title and
    /// artist (TrackId) when there is one, and whether that track lost its file (HasDifference).
    /// </summary>
    public class MediaMatchInfo
    {
        public MediaMatchInfo(IPlayableMedia media, int trackId, bool hasDifference)
        {
            this.Media = media;
            this.TrackId = trackId;
            this.IsExsistInItunes = trackId >= 0;
            this.HasDifference = hasDifference;
        }

        public IPlayableMedia Media { get; private set; }

        public object MediaId
        {
            get { return this.Media.Id; }
        }

        public bool IsExsistInItunes { get; private set; }

        public bool HasDifference { get; private set; }

        /// <summary>The library's track of the song; -1 until it is copied there.</summary>
        public int TrackId { get; set; }
    }
}
