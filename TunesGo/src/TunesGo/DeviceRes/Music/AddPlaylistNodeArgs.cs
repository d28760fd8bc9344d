using System;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Music
{
    /// <summary>
    /// A playlist made from the song list, for the tree to add: how many songs went into it and
    /// whether its node is to be selected.
    /// </summary>
    public class AddPlaylistNodeArgs : EventArgs
    {
        public AddPlaylistNodeArgs(IPlaylist playlist, int count, bool selected)
        {
            Playlist = playlist;
            Count = count;
            Selected = selected;
        }

        public IPlaylist Playlist { get; private set; }

        public int Count { get; private set; }

        public bool Selected { get; private set; }
    }
}
