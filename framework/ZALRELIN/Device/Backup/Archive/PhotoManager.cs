using ZALRELIN.Conversion;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class PhotoManager : ArchiveManager, IPhotoManager
    {
        private readonly PhotoFolderList folders;

        public PhotoManager(ArchiveDevice device)
            : base(device)
        {
            this.folders = new PhotoFolderList(device);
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

        /// <summary>Albums are folders here; there are no favorites.</summary>
        public IFavoriteFolders FavoriteFolders
        {
            get { return null; }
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

        public MediaCapacitability Capacitabilities
        {
            get { return ArchiveCapacitabilities.Media; }
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return LoadAll(task, this.folders);
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return SaveAll(task, this.folders);
        }

        protected override bool OnClear(AsyncTask task, object userState)
        {
            return this.folders.Erase();
        }
    }
}
