using System.Drawing;
using ZALRELIN.Device;

namespace ZALRELIN.UI.MediaPlay
{
    public interface IPlayTrack
    {
        /// <summary>
        /// ID
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Position of the track in its playlist.
        /// </summary>
        int Index { get; }

        string Name { get; }

        string FilePath { get; }

        /// <summary>
        /// Resource identification
        /// </summary>
        IPlayableMedia SourceMedia { get; }

        Image ThumbnailImage { get; }

        /// <summary>
        /// Where the track comes from.
        /// </summary>
        PlayListKind Kind { get; }

        /// <summary>
        /// Get file size
        /// </summary>
        long FileSize { get; }

        /// <summary>
        /// Duration
        /// </summary>
        double Duration { get; }
        /// <summary>
        /// Used by shuffle to avoid repeating tracks.
        /// </summary>
        bool HasPlayed { get; set; }

        /// <summary>
        /// Media type
        /// </summary>
        MediaType MediaType { get; }
    }
}
