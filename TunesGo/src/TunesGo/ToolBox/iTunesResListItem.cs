using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DORLAVIO.Ctrls;
using Syromex.iTunes;
using TunesGo.DeviceRes.MediaCommon;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;

namespace TunesGo.ToolBox
{
    /// <summary>
    /// A playlist of the iTunes library (or the whole library) offered for copying to the phone.
    /// UploadMediasToDevice copies its tracks as songs, one at a time, into the phone's playlist
    /// of the same name; a song the phone holds already is not copied again, but goes in the playlist.
    /// </summary>
    public class iTunesResListItem : GCustomListViewItem
    {
        private readonly GCustomListViewSubItem checkItem = new GCustomListViewSubItem();
        private readonly GCustomListViewSubItem titleItem = new GCustomListViewSubItem();
        private readonly GCustomListViewSubItem countItem = new GCustomListViewSubItem();
        private readonly MediaDeduplicationUtil deduplicationUtil;
        private readonly bool isPlaylist;
        private AsyncTask syncTask;

        public iTunesResListItem(Playlist playlist, string title, IMobileDevice device, MediaDeduplicationUtil deduplicationUtil, DeviceStorageUtil storageUtil)
            : this(FindTracks(playlist), title, device, deduplicationUtil, storageUtil)
        {
            this.isPlaylist = true;
        }

        /// <summary>The whole library.</summary>
        public iTunesResListItem(List<Track> tracks, string title, IMobileDevice device, MediaDeduplicationUtil deduplicationUtil, DeviceStorageUtil storageUtil)
        {
            this.DestDevice = device;
            this.deduplicationUtil = deduplicationUtil;
            this.Title = title;
            this.CurTracks = tracks.FindAll(t => File.Exists(Global.urlToStringForMac(t.Path)));
            this.currentMedias = this.CurTracks;
            this.ItemStatus = SyncStatus.Waiting;
            this.checkItem.Width = 35;
            this.titleItem.Width = 300;
            this.titleItem.Text = title;
            this.countItem.Width = 100;
            this.countItem.Text = this.CurTracks.Count.ToString();
            foreach (GCustomListViewSubItem item in new[] { this.checkItem, this.titleItem, this.countItem })
            {
                this.GControls.Add(item);
                this.SubItems.Add(item);
            }
            this.Size = new Size(440, 30);
        }

        /// <summary>The phone the tracks go to.</summary>
        public IMobileDevice DestDevice { get; set; }

        public string Title { get; private set; }

        /// <summary>The tracks of the row whose files are there.</summary>
        public List<Track> CurTracks { get; private set; }

        public List<Track> currentMedias { get; private set; }

        public int TraksCount
        {
            get { return this.CurTracks.Count; }
        }

        public int FailCount { get; private set; }

        public SyncStatus ItemStatus { get; private set; }

        public string SyncingFileName { get; private set; }

        public void EnsureVisible()
        {
            if (this.Owner != null)
            {
                this.Owner.ScrollControlIntoView(this);
            }
        }

        /// <summary>
        /// Copies the tracks to the phone apart from the window: progress is told after each track,
        /// completed at the end. syncedMedias holds the songs copied from each track (by track id),
        /// so that a track in several playlists is copied once.
        /// </summary>
        public void UploadMediasToDevice(ref Dictionary<object, IPlayableMedia> syncedMedias, SyncCompletedHandler completed, EventHandler progress)
        {
            Dictionary<object, IPlayableMedia> synced = syncedMedias;
            this.ItemStatus = SyncStatus.Syncing;
            this.FailCount = 0;
            this.syncTask = new AsyncTask((task, state) => this.Upload(task, synced, progress), null, completed, null);
            this.syncTask.Completed += (sender, e) => this.ItemStatus = e.Cancelled ? SyncStatus.Canceled : SyncStatus.Finished;
            this.syncTask.Start();
        }

        public void CancelSync()
        {
            if (this.syncTask != null)
            {
                this.syncTask.Cancel();
            }
        }

        private bool Upload(AsyncTask task, Dictionary<object, IPlayableMedia> synced, EventHandler progress)
        {
            IMusicManager music = this.DestDevice.MusicManager;
            IPlaylist playlist = null;
            foreach (Track track in this.CurTracks)
            {
                if (task.IsCancelled)
                {
                    return false;
                }
                string file = Global.urlToStringForMac(track.Path);
                this.SyncingFileName = Path.GetFileName(file);
                IPlayableMedia media;
                if (!synced.TryGetValue(track.TrackId, out media) && !this.deduplicationUtil.IsExists(file))
                {
                    IAudio song = music.Musics.Add(Path.GetFileName(file), MediaCategoryType.Song);
                    song.Artist = track.Artist;
                    if (song.Put(new FileProvider(file), null, null).WaitDone())
                    {
                        media = song;
                        synced[track.TrackId] = song;
                        this.deduplicationUtil.AddItem(song);
                        RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), 1);
                    }
                    else
                    {
                        music.Musics.Remove(song);
                        this.FailCount++;
                    }
                }
                else if (media == null)
                {
                    media = music.Musics.FirstOrDefault(s => s.ItemState != DataItemState.Deleted && string.Equals(s.Title, Path.GetFileNameWithoutExtension(file), StringComparison.OrdinalIgnoreCase) && s.Size == new FileInfo(file).Length);
                }
                if (media != null && this.isPlaylist)
                {
                    playlist = playlist ?? this.FindOrAddPlaylist(music.Playlists);
                    if (playlist.Items.FindById(media.Id) == null)
                    {
                        playlist.Items.Add(media.Id);
                    }
                }
                if (progress != null)
                {
                    progress(this, EventArgs.Empty);
                }
            }
            return playlist == null || music.Playlists.Save(null, null, null).WaitDone();
        }

        private IPlaylist FindOrAddPlaylist(IPlaylists playlists)
        {
            if (playlists.SyncState != SyncState.Loaded)
            {
                playlists.Load(null, null).WaitDone();
            }
            foreach (IPlaylist list in playlists)
            {
                if (string.Equals(list.Title, this.Title, StringComparison.OrdinalIgnoreCase))
                {
                    return list;
                }
            }
            return playlists.Add(this.Title);
        }

        /// <summary>The tracks of the playlist, from the library it is in.</summary>
        private static List<Track> FindTracks(Playlist playlist)
        {
            List<Track> tracks = new List<Track>();
            foreach (iTunesLibrary library in new[] { iTunesLibraryHelper.Library, LibraryMgrHelper.currentLibraryManager })
            {
                if (library == null)
                {
                    continue;
                }
                foreach (Syromex.iTunes.PlaylistItem item in playlist.Items)
                {
                    Track track = library.Tracks.Find(item.TrackId);
                    if (track != null)
                    {
                        tracks.Add(track);
                    }
                }
                if (tracks.Count > 0)
                {
                    break;
                }
            }
            return tracks;
        }
    }
}
