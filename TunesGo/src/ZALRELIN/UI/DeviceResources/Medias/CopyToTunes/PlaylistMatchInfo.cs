using System.Collections.Generic;
using ZALRELIN.Device;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>A playlist of the phone as matched in the iTunes library: its songs the library's playlist of that name lacks (DifferenceItems).</summary>
    public class PlaylistMatchInfo
    {
        public PlaylistMatchInfo(IPlaylist playlist, bool isExsistInItunes, List<MediaMatchInfo> differenceItems)
        {
            this.Playlist = playlist;
            this.IsExsistInItunes = isExsistInItunes;
            this.DifferenceItems = differenceItems;
        }

        public IPlaylist Playlist { get; private set; }

        public bool IsExsistInItunes { get; private set; }

        public bool HasDifference
        {
            get { return this.DifferenceItems.Count > 0; }
        }

        public List<MediaMatchInfo> DifferenceItems { get; private set; }
    }
}
