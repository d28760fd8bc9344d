/*
 * Music node carrying a settable media category type and the playlist it shows.
 */
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Music
{
    public interface IMusicNode : IResNode
    {
        MediaCategoryType MusicPLType { get; set; }

        IPlaylist Playlist { get; set; }
    }
}
