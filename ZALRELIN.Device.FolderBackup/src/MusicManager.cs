/*
 * Loads the music list of the backup folder from an XML index file and exposes it, with the
 * device's playlists, through IMusicManager. OnLoad clears the list and rebuilds it from the
 * index, numbering items from 1 and leaving maxId at the last number so later adds continue the
 * sequence. Saving is not supported and sync support is read only; the artist, album and genre
 * lists return null.
 */
#region

using System;
using System.IO;
using System.Xml;
using ZALRELIN.Conversion;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;

#endregion

namespace ZALRELIN.Device.FolderBackup
{
    internal class MusicManager : ZALRELIN.Device.Base.ReadWriteSync, IMusicManager
    {
        public const string MusicListFileName = "AndroidMusic.dat";

        #region 变量

        private BackupDevice device;
        private MusicList musicList;
        private Playlists playLists;
        private static string[] supportFileExtensions = new string[] {
            "*", "mp3", "mp2",
            "aac", "ogg",
            "m4a", "flac", "wav"
        };

        #endregion

        public MusicManager(BackupDevice device)
        {
            this.device = device;

            musicList = new MusicList(this);
            playLists = new Playlists(device);
        }

        /// <summary>
        /// 加载目录下所有文件
        /// </summary>
        /// <param name="task"></param>
        /// <param name="userState"></param>
        /// <returns></returns>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            musicList.ListClear();

            var filePath = Path.Combine(device.Path, MusicListFileName);

            if (File.Exists(filePath))
            {
                var doc = new XmlDocument();
                // With a null XmlResolver the document resolves no external entities or DTDs while
                // loading.
                doc.XmlResolver = null;
                doc.Load(filePath);
                if (doc.DocumentElement != null)
                {
                    int i = 1;
                    foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                    {
                        // The cast needs every child node to be an element; only the file name of
                        // each subPath is kept and placed under the Music folder of the device
                        // path, so a subPath of a/b/song.mp3 becomes Music/song.mp3.
                        var szData = Path.GetFileName(((XmlElement)node).GetAttribute("subPath"));
                        var szAudioPath = Path.Combine(Path.Combine(device.Path, "Music"), szData);

                        // Each Music constructor reads the file size, so every listed file must
                        // exist under the Music folder or loading throws.
                        var music = new Music(this, i++, szAudioPath, MediaCategoryType.Audio);

                        musicList.ListAdd(music);

                        music.AcceptChanges();

                    }
                    // maxId ends at the highest id given, for example 3 after three entries, so
                    // the next add in MusicList gets 4.
                    musicList.maxId = i - 1;
                }
            }

            // A missing index file is not an error: the list stays empty and loading reports
            // success.
            return true;
        }

        public BackupDevice Device
        {
            get { return device; }
        }

        /// <summary>
        /// 音频文件列表。
        /// </summary>
        public IAudioList Musics
        {
            get { return musicList; }
        }

        /// <summary>
        /// 播放列表。
        /// </summary>
        public IPlaylists Playlists
        {
            get { return playLists; }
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
            get { return supportFileExtensions; }
        }

        public IEncodeParams EncodeParams
        {
            get { return EPEncodeParams.Build(this.device.DeviceInfo.ScreenSize, MediaType.Audio, MobilePlatformID.AndroidTP); ; }
        }

        // 能力集
        public MediaCapacitability Capacitabilities
        {
            get { return MediaCapacitability.Read | MediaCapacitability.Write | MediaCapacitability.Delete; }
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            throw new NotSupportedException();
        }

        // 支持列表
        public override MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Read; }
        }
    }
}
