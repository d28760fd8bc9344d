namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// The media library: the songs and playlists of the music manager seen as one library.
    /// Everything is written as it is saved, so a transaction gathers nothing: none is started,
    /// and a commit has nothing left to write.
    /// </summary>
    internal class MediaLibManager : ArchiveManager, IMediaLibManager
    {
        private readonly MusicManager music;

        public MediaLibManager(ArchiveDevice device, MusicManager music)
            : base(device)
        {
            this.music = music;
            this.Categories = new MediaCategoryList();
        }

        public IPlayableMediaList Medias
        {
            get { return (IPlayableMediaList)this.music.Musics; }
        }

        public IPlaylists Playlists
        {
            get { return this.music.Playlists; }
        }

        public IMediaCategoryList Categories { get; private set; }

        public int BatchCount
        {
            get { return 0; }
        }

        public bool BeginTransaction()
        {
            return false;
        }

        /// <summary>Ends on a thread of its own, as a phone's commit does: callers wire their progress window to it first.</summary>
        public IAsyncTask Commit(SyncCompletedHandler completed = null, object userState = null)
        {
            return ArchiveTask.Run(() => true, completed, userState);
        }

        public IAsyncTask Commit(int batchCount, SyncCompletedHandler completed, object userState = null)
        {
            return ArchiveTask.Run(() => true, completed, userState);
        }

        public void Rollback()
        {
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return task.ExecuteTask(this.music.Load(null, null));
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return task.ExecuteTask(this.music.Save(null, null, null));
        }
    }
}
