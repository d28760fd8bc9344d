using ZALRELIN.Conversion;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class MusicManager : ArchiveManager, IMusicManager
    {
        private readonly MusicList musics;
        private readonly Playlists playlists;

        public MusicManager(ArchiveDevice device)
            : base(device)
        {
            this.musics = new MusicList(device);
            this.playlists = new Playlists(device);
        }

        public IAudioList Musics
        {
            get { return this.musics; }
        }

        public IPlaylists Playlists
        {
            get { return this.playlists; }
        }

        /// <summary>Any file is kept as it is.</summary>
        public string[] SupportFileExtensions
        {
            get { return new string[] { "*" }; }
        }

        public IEncodeParams EncodeParams
        {
            get { return EPEncodeParams.Build(this.Device.DeviceInfo.ScreenSize, MediaType.Audio, this.Device.DeviceInfo.OSPlatform); }
        }

        public MediaCapacitability Capacitabilities
        {
            get { return ArchiveCapacitabilities.Media; }
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return LoadAll(task, this.musics, this.playlists);
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return SaveAll(task, this.musics, this.playlists);
        }

        protected override bool OnClear(AsyncTask task, object userState)
        {
            return this.playlists.Erase() && this.musics.Erase();
        }
    }
}
