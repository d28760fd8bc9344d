/*
 * Loads the list of songs for a BlackBerry 10 device and exposes it through the music manager
 * interface. OnLoad asks the device's MVPHelper for music paths, keeps those with a supported
 * extension, and adds them to the MusicList it owns. The playlists are cleared there but not
 * filled. Saving, clearing and the category views are not provided: those members throw
 * NotSupportedException or return null.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ZALRELIN.Device;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    class MusicManager : ReadSync, IMusicManager
    {
        BlackBerry10Device device;
        MusicList musicList;
        Playlists playlists;
        List<string> supportExtensionList = null;
        public MusicManager(BlackBerry10Device device)
        {
            this.device = device;
            musicList = new MusicList(this);
            playlists = new Playlists(this);
            this.supportExtensionList = new List<string>();
            // Extensions are stored in lower case because OnLoad lower-cases each file's extension
            // before the lookup. That way song.MP3 matches .mp3.
            supportExtensionList.AddRange(new string[] {
                ".mp3", ".aac", ".ac3", ".ape", ".aif", ".aiff", ".amr", ".au", ".flac", ".m4a",
                    ".mka", ".mpa", ".mp2", ".ogg", ".wav", ".wma", ".3g2" , ".m4r", ".cue"} );
        }

        public BlackBerry10Device Device
        {
            get
            {
                return device;
            }
        }
        public IAsyncTask ClearAll(SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }
        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IPlaylists Playlists
        {
            get { return this.playlists; }
        }
        public IAudioList Musics
        {
            get { return this.musicList; }
        }

        /// <summary>
        /// 按照艺术家分类的音乐列表
        /// </summary>
        public IAudioCategoryList Artists
        {
            get { return null; }
        }
        /// <summary>
        /// 按照专辑分类的音乐列表
        /// </summary>
        public IAudioCategoryList Albums
        {
            get { return null; }
        }
        /// <summary>
        /// 按照风格分类的音乐列表
        /// </summary>
        public IAudioCategoryList Genres
        {
            get { return null; }
        }


        public string[] SupportFileExtensions
        {
            // Returns a new array on each read, so changing it does not alter the list that OnLoad
            // checks against.
            get { return this.supportExtensionList.ToArray(); }
        }


        #region IMediaDataItemManager 成员

        public IEncodeParams EncodeParams
        {
            get
            {
                // Built afresh on every read from the device info's current screen size, for the
                // BlackBerry platform ID.
                return ZALRELIN.Conversion.EPEncodeParams.Build(device.DeviceInfo.ScreenSize, MediaType.Audio, MobilePlatformID.BlackBerry);
            }
        }

        public MediaCapacitability Capacitabilities
        {
            // Only delete is offered; the save and add members here throw
            // NotSupportedException.
            get { return MediaCapacitability.Delete; }
        }

        #endregion

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            //Load对应此时不能进行数据操作
            if (device.AllowLoadData)
            {
                // Both lists are emptied first so that a reload does not duplicate entries.
                playlists.Clear();
                musicList.Clear();
                List<string> musicFiles = device.MVPHelper.GetMusics(true);

                for (int i = 0; i < musicFiles.Count; i++)
                {
                    // A path with no extension gives an empty string, which is not in the list, so
                    // it is skipped.
                    if (this.supportExtensionList.Contains(System.IO.Path.GetExtension(musicFiles[i]).ToLower()))
                    {
                        // The id is the position in the full path list, not in the filtered list.
                        // For a.mp3, b.txt, c.wav the songs get ids 0 and 2.
                        Music newMusic = new Music(musicFiles[i], i);
                        this.musicList.Add(newMusic);
                    }
                }

                return true;
            }
            // When the device does not allow loading, the existing lists are left untouched and
            // false is returned.
            return false;
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.AllSync | MobileSyncMethods.SingleSync; }
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }
    }
}
