namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The camera roll of the backup; its photos are read from Photos.sqlite.</summary>
    internal class PhotoManager : IPhotoManager, IMobileWayReadSync
    {
        private readonly PhotoList photos;

        public PhotoManager(iTunesBackupDevice device)
        {
            this.photos = new PhotoList(device);
        }

        public IPhotoList Photos
        {
            get { return this.photos; }
        }

        public IPhotoFolderList Folders
        {
            get { return null; }
        }

        public int PhotoCount
        {
            get { return this.photos.Count; }
        }

        public IFavoriteFolders FavoriteFolders
        {
            get { return null; }
        }

        public string[] SupportFileExtensions
        {
            get { return new string[0]; }
        }

        public IEncodeParams EncodeParams
        {
            get { return null; }
        }

        public MediaCapacitability Capacitabilities
        {
            get { return MediaCapacitability.Read | MediaCapacitability.Delete | MediaCapacitability.Photo; }
        }

        public SyncState SyncState
        {
            get { return this.photos.SyncState; }
        }

        public MobileSyncSupports SyncSupports
        {
            get { return this.photos.SyncSupports; }
        }

        public int SyncVersion
        {
            get { return this.photos.SyncVersion; }
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return this.photos.Load(completed, userState);
        }

        public IAsyncTask Load(SyncLoadKind kind, MobileResLoadWay way, SyncCompletedHandler completed, object userState)
        {
            return this.photos.Load(completed, userState);
        }

        public IAsyncTask Save(SyncCompletedHandler completed = null, object userState = null)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            return new DummyAsyncTask(false, allCompleted, userState);
        }
    }
}
