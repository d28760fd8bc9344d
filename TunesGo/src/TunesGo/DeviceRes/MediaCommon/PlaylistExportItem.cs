using System;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>
    /// A playlist of the device made again in the iTunes library from the tracks its songs became
    /// (song id to track id, filled as the songs' items complete; -1 for a song not added).
    /// </summary>
    public class PlaylistExportItem : IExportItem
    {
        private readonly IPlaylist playlist;
        private readonly Dictionary<object, int> trackIds;

        public PlaylistExportItem(IPlaylist playlist, Dictionary<object, int> trackIds)
        {
            this.playlist = playlist;
            this.trackIds = trackIds;
        }

        public string Name
        {
            get { return playlist.Title; }
        }

        public object Tag { get; set; }

        public long NeedSize
        {
            get { return 0; }
        }

        public ExportResult Result { get; private set; }

        public event EventHandler Begin;

        public event EventHandler Complete;

        public void Excute(BatchExportTask task)
        {
            Begin?.Invoke(this, EventArgs.Empty);
            lock (iTunesLibraryHelper.SyncRoot)
            {
                Syromex.iTunes.Playlist list = iTunesLibraryHelper.Library.AddPlaylist(playlist.Title);
                foreach (int trackId in trackIds.Values)
                {
                    if (trackId >= 0)
                    {
                        list.AddTrack(trackId);
                    }
                }
            }
            Result = ExportResult.OK;
            Complete?.Invoke(this, EventArgs.Empty);
        }
    }
}
