namespace ZALRELIN.UI.MediaPlay
{
    /// <summary>
    /// A playable list. Duration is in seconds.
    /// </summary>
    public interface IMediaPlayList
    {
        // Return to playlist id
        int Id { get; }

        // Name
        string Name { get; set; }

        /// <summary>
        /// The total play length (in seconds) of the playlist.
        /// </summary>
        double Duration { get; }

        // random play
        bool Shuffle { get; set; }

        // repeat mode
        PlayListRepeatMode RepeatMode { get; set; }

        // play track
        IPlayTrackCollection Tracks { get; }
    }
}
