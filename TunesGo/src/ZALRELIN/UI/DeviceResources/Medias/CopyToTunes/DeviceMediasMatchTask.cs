using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Syromex.iTunes;
using TunesGo;
using TunesGo.DeviceRes.MediaCommon;
using ZALRELIN.Device;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>
    /// Matches the songs and playlists of the phone's media library against the iTunes library:
    /// a song by a track of the same title and artist, a playlist by a user playlist of the same
    /// name. The phone's library is loaded before; categories limits the songs, all when empty.
    /// </summary>
    public class DeviceMediasMatchTask : AsyncTask
    {
        private readonly IMobileDevice device;
        private readonly ArrayList categories;

        public DeviceMediasMatchTask(IMobileDevice device, ArrayList categories)
        {
            this.device = device;
            this.categories = categories;
            this.MatchResult = new MatchResult();
        }

        public MatchResult MatchResult { get; private set; }

        protected override bool OnWork(object workUserState)
        {
            iTunesLibrary library = iTunesLibraryHelper.Library;
            if (library == null)
            {
                return false;
            }
            IPlayableMediaList medias = this.device.MediaManager.Medias;
            int done = 0;
            foreach (IPlayableMedia media in medias)
            {
                if (this.IsCancelled)
                {
                    return false;
                }
                if (this.categories.Count == 0 || this.categories.Contains(media.Category))
                {
                    Track track = null;
                    foreach (Track t in library.Tracks)
                    {
                        if (string.Equals(t.Name, media.Title, StringComparison.OrdinalIgnoreCase) && string.Equals(t.Artist, media.Artist ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                        {
                            track = t;
                        }
                    }
                    bool fileLost = track != null && !File.Exists(Global.urlToStringForMac(track.Path));
                    this.MatchResult.Media[media.Id] = new MediaMatchInfo(media, track == null ? -1 : track.TrackId, fileLost);
                }
                this.OnProgress(++done * 90 / Math.Max(1, medias.Count));
            }
            foreach (IPlaylist playlist in this.device.MediaManager.Playlists)
            {
                Playlist libraryList = null;
                foreach (Playlist list in library.Playlists)
                {
                    if (list.Kind == PlaylistKind.User && string.Equals(list.Name, playlist.Title, StringComparison.OrdinalIgnoreCase))
                    {
                        libraryList = list;
                    }
                }
                List<MediaMatchInfo> differences = new List<MediaMatchInfo>();
                foreach (IPlaylistItem item in playlist.Items)
                {
                    MediaMatchInfo info;
                    if (item.MediaId != null && this.MatchResult.Media.TryGetValue(item.MediaId, out info)
                        && (libraryList == null || !info.IsExsistInItunes || !Contains(libraryList, info.TrackId)))
                    {
                        differences.Add(info);
                    }
                }
                this.MatchResult.Playlist[playlist.Id] = new PlaylistMatchInfo(playlist, libraryList != null, differences);
            }
            return true;
        }

        internal static bool Contains(Playlist playlist, int trackId)
        {
            foreach (Syromex.iTunes.PlaylistItem item in playlist.Items)
            {
                if (item.TrackId == trackId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
