using System;
using Syromex.iTunes;
using TunesGo.DeviceRes.MediaCommon;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>
    /// A playlist of the phone made again in the iTunes library: the library's playlist of its
    /// name (a new one when there is none) gets the tracks of the songs it lacked. Runs after the
    /// songs, so their tracks are known.
    /// </summary>
    public class SmartPlaylistExportItem : IExportItem
    {
        private readonly PlaylistMatchInfo info;

        public SmartPlaylistExportItem(PlaylistMatchInfo info)
        {
            this.info = info;
        }

        public string Name
        {
            get { return this.info.Playlist.Title; }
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
            if (this.Begin != null)
            {
                this.Begin(this, EventArgs.Empty);
            }
            lock (iTunesLibraryHelper.SyncRoot)
            {
                Playlist list = null;
                foreach (Playlist p in iTunesLibraryHelper.Library.Playlists)
                {
                    if (p.Kind == PlaylistKind.User && string.Equals(p.Name, this.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        list = p;
                    }
                }
                list = list ?? iTunesLibraryHelper.Library.AddPlaylist(this.Name);
                foreach (MediaMatchInfo media in this.info.DifferenceItems)
                {
                    if (media.TrackId >= 0 && !DeviceMediasMatchTask.Contains(list, media.TrackId))
                    {
                        list.AddTrack(media.TrackId);
                    }
                }
            }
            this.Result = ExportResult.OK;
            if (this.Complete != null)
            {
                this.Complete(this, EventArgs.Empty);
            }
        }
    }
}
