using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A song or video in an iOS media library, with the tags the library keeps.
    /// </summary>
    public interface IIOSMedia : IPlayableMedia
    {
        string AlbumArtist { get; }

        int TrackNumber { get; set; }

        bool HasArtwork { get; }

        SyncSource Source { get; }
    }
}
