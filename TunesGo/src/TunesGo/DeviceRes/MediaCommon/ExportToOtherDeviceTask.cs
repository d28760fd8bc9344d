using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DORLAVIO.Localization;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>
    /// Copies songs of one phone to another: the songs given (into the other phone's playlist of
    /// the given name, when they are a playlist's ExportPlaylistMedia), started by the page that
    /// shows its progress, or all the songs of the category, starting at once. A song the other
    /// phone holds already (same name and size) is not copied again unless forced. TaskStep tells
    /// where it stopped.
    /// </summary>
    public class ExportToOtherDeviceTask : AsyncTask
    {
        private readonly IList medias;
        private readonly MediaCategoryType category;
        private readonly string playlistName;
        private readonly bool force;

        public ExportToOtherDeviceTask(IMobileDevice sourceDevice, IMobileDevice destDevice, IList medias, string playlistName, bool force, bool isPlaylist)
        {
            this.SourceDevice = sourceDevice;
            this.DestDevice = destDevice;
            this.medias = medias;
            this.playlistName = isPlaylist ? playlistName : null;
            this.force = force;
        }

        public ExportToOtherDeviceTask(IWin32Window owner, IMobileDevice sourceDevice, IMobileDevice destDevice, MediaCategoryType category)
        {
            this.SourceDevice = sourceDevice;
            this.DestDevice = destDevice;
            this.category = category;
            this.Start();
        }

        public event StatusChangedEventHandler StatusTextChangedEventHandler;

        public IMobileDevice SourceDevice { get; private set; }

        public IMobileDevice DestDevice { get; private set; }

        public MediaExportImportTaskStep TaskStep { get; private set; }

        public int FailedCount { get; private set; }

        protected override bool OnWork(object workUserState)
        {
            IMusicManager source = this.SourceDevice.MusicManager;
            IMusicManager dest = this.DestDevice.MusicManager;
            this.TaskStep = MediaExportImportTaskStep.LoadDeviceMedia;
            if (source.SyncState != SyncState.Loaded && !source.Load(null, null).WaitDone())
            {
                return this.Fail(MediaExportImportTaskStep.LoadDeviceMediaFail);
            }
            this.TaskStep = MediaExportImportTaskStep.BeginConnectDesDevice;
            if (!this.DestDevice.Connection.IsOnline && !this.DestDevice.Connection.BeginConnect().WaitDone())
            {
                return this.Fail(MediaExportImportTaskStep.BeginConnectDesDeviceFail);
            }
            this.TaskStep = MediaExportImportTaskStep.LoadDesDeviceMedia;
            if (dest.SyncState != SyncState.Loaded && !dest.Load(null, null).WaitDone())
            {
                return this.Fail(MediaExportImportTaskStep.LoadDesDeviceMediaFail);
            }
            List<IPlayableMedia> songs = new List<IPlayableMedia>();
            long size = 0;
            foreach (object item in this.medias ?? (IEnumerable)source.Musics)
            {
                ExportPlaylistMedia playlistSong = item as ExportPlaylistMedia;
                IPlayableMedia song = playlistSong != null ? playlistSong.Media : (IPlayableMedia)item;
                if (this.medias != null || this.category == MediaCategoryType.None || song.Category == this.category)
                {
                    songs.Add(song);
                    size += song.Size;
                }
            }
            if (songs.Count == 0)
            {
                return this.Fail(MediaExportImportTaskStep.NoMedias);
            }
            IStorageSpaceInfo storage = this.DestDevice.StorageInfos.Card ?? this.DestDevice.StorageInfos.Memory;
            if (storage != null && storage.Available < size)
            {
                return this.Fail(MediaExportImportTaskStep.DesDeviceNoSpace);
            }
            this.TaskStep = MediaExportImportTaskStep.Exporting;
            IPlaylist playlist = this.playlistName == null ? null : this.FindOrAddPlaylist(dest.Playlists);
            for (int i = 0; i < songs.Count && !this.IsCancelled; i++)
            {
                IPlayableMedia song = songs[i];
                StatusChangedEventHandler status = this.StatusTextChangedEventHandler;
                if (status != null)
                {
                    status(string.Format(ML.GetText("INF_ExportMedias", "Exporting {0}(s)({1}/{2}) to {3}:{4}..."), ML.GetText("INF_Music", "Music"), i + 1, songs.Count, this.DestDevice.DeviceInfo.DisplayName, song.Title));
                }
                IAudio copy = this.force ? null : this.FindSame(dest.Musics, song);
                if (copy == null)
                {
                    copy = dest.Musics.Add(song.FileName, song.Category);
                    IMobileAssignable assignable = copy as IMobileAssignable;
                    if (assignable != null)
                    {
                        assignable.Assign(song);
                    }
                    if (!copy.Put(new DeviceFileProvider(song), null, null).WaitDone())
                    {
                        dest.Musics.Remove(copy);
                        this.FailedCount++;
                        copy = null;
                    }
                    else if (this.medias != null)
                    {
                        RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), 1);
                    }
                }
                if (copy != null && playlist != null && playlist.Items.FindById(copy.Id) == null)
                {
                    playlist.Items.Add(copy.Id);
                }
                this.OnProgress((i + 1) * 100 / songs.Count);
            }
            if (playlist != null && !dest.Playlists.Save(null, null, null).WaitDone())
            {
                return false;
            }
            this.TaskStep = MediaExportImportTaskStep.ExportToDeviceCompleted;
            return !this.IsCancelled;
        }

        private bool Fail(MediaExportImportTaskStep step)
        {
            this.TaskStep = step;
            return false;
        }

        private IAudio FindSame(IAudioList songs, IPlayableMedia song)
        {
            foreach (IAudio item in songs)
            {
                if (string.Equals(item.FileName, song.FileName, StringComparison.OrdinalIgnoreCase) && item.Size == song.Size)
                {
                    return item;
                }
            }
            return null;
        }

        private IPlaylist FindOrAddPlaylist(IPlaylists playlists)
        {
            if (playlists.SyncState != SyncState.Loaded)
            {
                playlists.Load(null, null).WaitDone();
            }
            foreach (IPlaylist list in playlists)
            {
                if (string.Equals(list.Title, this.playlistName, StringComparison.OrdinalIgnoreCase))
                {
                    return list;
                }
            }
            return playlists.Add(this.playlistName);
        }
    }
}
