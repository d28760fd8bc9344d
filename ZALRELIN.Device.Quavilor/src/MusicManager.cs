/*
 * Read-only music source for a backup device: loading scans the Music folder under the device's
 * backup path and fills the music list, and both Save overloads throw. OnLoad clears the list,
 * marks the state Loading, walks the directory tree depth-first giving each accepted file the next
 * id, then marks it Loaded. A file is kept only when its lower-case extension is in supportExt;
 * others are traced and skipped. The artist, album and genre lists return null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ZALRELIN.Device.Base;
using ZALRELIN.Conversion;

namespace ZALRELIN.Device.Quavilor
{
    internal class MusicManager : ReadSync, IMusicManager
    {
        private QuavilorBackupDevice device;
        private MusicList musicList;
        private Playlists playlists;

        /// <summary>
        /// Entries have no dot and are lower case to match the normalized extension built in
        /// GetMusics.
        /// </summary>
        private List<string> supportExt = new List<string> { "ape", "aif", "aiff", "au", "flac", "mka", "mpa", "mp2", "wav", "wma", "mp3", "aac", "ogg", "m4a", "3gp" };

        private Stream musicFileStream = null;

        public MusicManager(QuavilorBackupDevice device)
        {
            this.device = device;
            this.musicList = new MusicList(this);
            this.playlists = new Playlists(this);
        }

        #region MusicMSMTPManager Members
        public QuavilorBackupDevice Device { get { return device; } }
        public IPlaylists Playlists
        {
            get { return playlists; }
        }

        public IAudioList Musics
        {
            get { return musicList; }
        }

        public IAudioCategoryList Artists
        {
            get { return null; }
        }

        public IAudioCategoryList Albums
        {
            get { return null; }
        }

        public IAudioCategoryList Genres
        {
            get { return null; }
        }

        public string[] SupportFileExtensions
        {
            get
            {
                // This list is separate from supportExt, which alone decides what loading accepts.
                return new string[] { "*", "mp3", "mp2", "aac", "ogg", "m4a", "flac", "wav" };
            }
        }

        public IEncodeParams EncodeParams
        {
            get 
            {
                return EPEncodeParams.Build(device.DeviceInfo.ScreenSize, MediaType.Audio, MobilePlatformID.GT_I9305);
            }
        }

        public MediaCapacitability Capacitabilities
        {
            get { return MediaCapacitability.All; }
        }
        #endregion

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            this.musicList.ListClear();
            syncState = SyncState.Loading;
            string bakFilesDir = PathUtils.Combine(device.BackupFilePath, "Music");
            // Ids start at 1 because GetMusics pre-increments the counter before each use; three
            // accepted files get ids 1, 2 and 3, numbered across all folders.
            int uid = 0;
            GetMusics(ref uid, bakFilesDir);
            syncState = SyncState.Loaded;

            return true;
        }

        private void GetMusics(ref int id, string path)
        {
            // A missing directory adds nothing, so a device without a Music folder loads an empty
            // list and still ends in the Loaded state.
            if (Directory.Exists(path))
            {
                // Subfolders are visited before the folder's own files, so a file in Music/A gets
                // a lower id than a file directly in Music.
                string[] folders = Directory.GetDirectories(path);
                foreach (string folder in folders)
                {
                    GetMusics(ref id, folder);
                }
                string[] files = Directory.GetFiles(path);
                foreach (string file in files)
                {
                    // "Song.MP3" gives ".MP3", then "MP3", then "mp3" and is accepted; a file with
                    // no extension gives an empty string and is skipped.
                    if (supportExt.Contains(Path.GetExtension(file).Trim('.').ToLower()))
                    {
                        musicList.Add(new Music(musicList, ++id, file, MediaCategoryType.Playable));
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("music unadd Path:" + file);
                    }
                }
                // This runs once for each directory visited, after its subfolders and files are
                // added.
                musicList.AcceptChanges();
            }
        }

        public void DisposeStream()
        {
            // A second call does nothing because the field is cleared after disposal.
            if (musicFileStream != null)
            {
                musicFileStream.Dispose();
                musicFileStream = null;
            }
        }

        public MobileSyncMethods SupportSyncMethods { get { return MobileSyncMethods.Partial | MobileSyncMethods.Cover; } }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotSupportedException();
        }
    }
}
