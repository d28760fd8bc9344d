using ZALRELIN.Conversion;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class PhotoManager : ArchiveManager, IPhotoManager
    {
        private readonly PhotoFolderList folders;
        private readonly FavoriteFolders favorites;

        public PhotoManager(ArchiveDevice device)
            : base(device)
        {
            this.folders = new PhotoFolderList(device);
            this.favorites = new FavoriteFolders(device);
        }

        public IPhotoFolderList Folders
        {
            get { return this.folders; }
        }

        public int PhotoCount
        {
            get
            {
                int count = 0;
                foreach (IPhotoFolder folder in this.folders)
                {
                    count += folder.Items.Count;
                }
                return count;
            }
        }

        /// <summary>The albums of an iPhone's library folder; an Android album is a folder, and it has none.</summary>
        public IFavoriteFolders FavoriteFolders
        {
            get { return this.favorites; }
        }

        /// <summary>Any file is kept as it is.</summary>
        public string[] SupportFileExtensions
        {
            get { return new string[] { "*" }; }
        }

        public IEncodeParams EncodeParams
        {
            get { return EPEncodeParams.Build(this.Device.DeviceInfo.ScreenSize, MediaType.Photo, this.Device.DeviceInfo.OSPlatform); }
        }

        /// <summary>
        /// An iPhone makes its albums as favorites (PhotoMainPage.AddNewAlbum), and its photos are a
        /// library, not folders of its file system, as an iPhone's photo manager tells (SupportErase).
        /// </summary>
        public MediaCapacitability Capacitabilities
        {
            get { return this.Device.DeviceInfo.OSPlatform == MobilePlatformID.iOS ? (ArchiveCapacitabilities.Media & ~MediaCapacitability.BasedFilesystem) | MediaCapacitability.LikeAFavorite | MediaCapacitability.SupportErase : ArchiveCapacitabilities.Media; }
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return LoadAll(task, this.folders, this.favorites);
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return SaveAll(task, this.folders, this.favorites);
        }

        /// <summary>
        /// Everything goes; a phone keeps its camera folder, and an iPhone its library folder, with no
        /// photo left in them, as a new one has them. The folders kept are loaded anew.
        /// </summary>
        protected override bool OnClear(AsyncTask task, object userState)
        {
            bool iPhone = this.Device.DeviceInfo.OSPlatform == MobilePlatformID.iOS;
            return this.favorites.Erase() && this.folders.Erase(r => r.Category == MediaFolderCategory.Camera || (iPhone && r.Category == MediaFolderCategory.Library)) && new PhotoList(this.Device, null).Erase() && task.ExecuteTask(this.folders.Load(null, null));
        }

        /// <summary>An iPhone takes a deleted photo out of every album; an Android album is its folder.</summary>
        internal void RemoveFromAlbums(int photoId)
        {
            foreach (IFavoriteFolder album in this.favorites)
            {
                if (album.Items.RemoveById(photoId))
                {
                    this.favorites.SaveItem(album);
                }
            }
        }
    }
}
