using System;
using ZALRELIN.Device;

namespace ZALRELIN.UI.MediaPlay
{
    /// <summary>
    /// Player for files or playlist tracks. FastForward and Rewind move 30 seconds. Index in Play
    /// is zero-based within the playlist's Tracks.
    /// </summary>
    public interface IMediaPlayer
    {
        /// <summary>
        /// Play an audio file from the file system.
        /// this “file” does not need to exist in your media library
        /// </summary>
        /// <param name="filePath"></param>
        void Play(String filePath);

        /// <summary>
        /// Play a specific track within a playlist, beginning at the specified position.
        /// </summary>
        /// <param name="playlist"></param>
        /// <param name="index"></param>
        void Play(IMediaPlayList playlist, int index, IMobileDevice device);

        /// <summary>
        /// Plays to the current track
        /// </summary>
        void Play();

        /// <summary>
        /// Play to the first track
        /// </summary>
        void PlayFirstTrack();

        /// <summary>
        /// Starts playing the previous track, skipping the current track.
        /// </summary>
        void PreviousTrack();

        /// <summary>
        /// Starts playing the next track, skipping the current track.
        /// </summary>
        void NextTrack();

        /// <summary>
        /// Pauses the currently playing track.
        /// </summary>
        void Pause();

        /// <summary>
        /// Resumes playing the current tack
        /// </summary>
        void Resume();

        /// <summary>
        /// Stops the currently playing track and resets the position to the start of the track.
        /// </summary>
        void Stop();

        /// <summary>
        /// Moves the currently playing track forward by 30 seconds.
        /// </summary>
        void FastForward();

        /// <summary>
        /// Moves the currently playing track backward by 30 seconds.
        /// </summary>
        void Rewind();

        /// <summary>
        /// Silence
        /// </summary>
        bool Mute { get; set; }

        /// <summary>
        /// Sets or displays the sound volume level.
        /// </summary>
        int SoundVolume { get; set; }

        /// <summary>
        /// The position in the currently playing track where playback is beginning or is currently positioned.
        /// </summary>
        int PlayPosition { get; set; }
    }
}
