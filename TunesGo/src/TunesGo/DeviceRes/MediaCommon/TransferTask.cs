using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.UI.Main;
using DORLAVIO.Localization;
using TunesGo.Controls;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>
    /// Adds files from the PC to the device's songs (or videos, for a video category), and to the
    /// playlist when one is given. A file the device already has is skipped; each file added
    /// counts once against the trial.
    /// </summary>
    public class TransferTask : AsyncTask
    {
        private readonly IMobileDevice device;
        private readonly IList files;
        private readonly MediaCategoryType category;
        private readonly IPlaylist playlist;
        private readonly MediaDeduplicationUtil deduplicationUtil;
        private readonly List<string> transferFailFiles = new List<string>();
        private int index;

        public TransferTask(IMobileDevice device, IList files, MediaCategoryType category, IPlaylist playlist, MediaDeduplicationUtil deduplicationUtil, IWin32Window owner, TransferFromType fromType)
        {
            this.device = device;
            this.files = files;
            this.category = category;
            this.playlist = playlist;
            this.deduplicationUtil = deduplicationUtil;
        }

        /// <summary>The progress window; while it holds the task (IsSuspend) no next file starts.</summary>
        public TransferProgressControl ProgressOwner { get; set; }

        public List<string> TransferFailFiles
        {
            get { return transferFailFiles; }
        }

        public event StatusChangedEventHandler StatusTextChangedEventHandler;

        private bool IsVideo
        {
            get
            {
                return category == MediaCategoryType.Video || category == MediaCategoryType.Movie || category == MediaCategoryType.HomeVideo
                    || category == MediaCategoryType.MusicVideo || category == MediaCategoryType.TVShow;
            }
        }

        protected override bool OnWork(object workUserState)
        {
            foreach (string file in files)
            {
                while (ProgressOwner != null && ProgressOwner.IsSuspend && !IsCancelled)
                {
                    Thread.Sleep(100);
                }
                if (IsCancelled)
                {
                    break;
                }
                index++;
                OnStatusText(string.Format(ML.GetText("INF_AddingMedias", "Adding {0}({1}/{2}) to {3}..."), Path.GetFileName(file), index, files.Count, device.DeviceInfo.DisplayName));
                if (deduplicationUtil != null && deduplicationUtil.IsExists(file))
                {
                    AddToPlaylist(FindSong(file));
                    continue;
                }
                if (!AddFile(file))
                {
                    transferFailFiles.Add(file);
                }
            }
            if (playlist != null)
            {
                playlist.Save().WaitDone();
            }
            return !IsCancelled;
        }

        private bool AddFile(string file)
        {
            IFileMedia media = IsVideo ? (IFileMedia)GetVideoFolder().Items.Add(Path.GetFileName(file), category) : device.MusicManager.Musics.Add(Path.GetFileName(file), category == MediaCategoryType.All ? MediaCategoryType.Music : category);
            IAsyncTask put = media.Put(new FileProvider(file), null, null);
            put.ProgressChanged += OnPutProgress;
            if (!put.WaitDone())
            {
                media.RejectChanges();
                return false;
            }
            RegisterHelper.Commit(RegisterHelper.GetCurrentKey(IsVideo ? "Video" : "Media"), 1);
            IPlayableMedia song = media as IPlayableMedia;
            if (deduplicationUtil != null && !IsVideo)
            {
                deduplicationUtil.AddItem(song);
            }
            AddToPlaylist(song);
            return true;
        }

        /// <summary>Videos go to the camera folder, else the first folder, else a new Video folder.</summary>
        private IVideoFolder GetVideoFolder()
        {
            IVideoFolderList folders = device.VideoManager.Folders;
            if (folders.CameraFolder != null)
            {
                return folders.CameraFolder;
            }
            if (folders.Count == 0)
            {
                folders.Add("Video", MediaFolderCategory.Library).Save().WaitDone();
            }
            return folders[0];
        }

        private IPlayableMedia FindSong(string file)
        {
            foreach (IAudio song in device.MusicManager.Musics)
            {
                if (song.ItemState != DataItemState.Deleted && string.Equals(song.Title, Path.GetFileNameWithoutExtension(file), StringComparison.OrdinalIgnoreCase) && song.Size == new FileInfo(file).Length)
                {
                    return song;
                }
            }
            return null;
        }

        private void AddToPlaylist(IPlayableMedia song)
        {
            if (playlist == null || song == null)
            {
                return;
            }
            foreach (IPlaylistItem item in playlist.Items)
            {
                if (item.MediaId.Equals(song.Id))
                {
                    return;
                }
            }
            playlist.Items.Add(song.Id);
        }

        private void OnPutProgress(object sender, ProgressChangedEventArgs e)
        {
            // Each file is worth 100 (the page sets the window's maximum to 100 per file).
            OnProgress((index - 1) * 100 + e.ProgressPercentage);
        }

        private void OnStatusText(string text)
        {
            StatusChangedEventHandler handler = StatusTextChangedEventHandler;
            if (handler != null)
            {
                handler(text);
            }
        }
    }
}
