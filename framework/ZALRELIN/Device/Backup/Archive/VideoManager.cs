using ZALRELIN.Conversion;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class VideoManager : ArchiveManager, IVideoManager
    {
        private readonly VideoFolderList folders;

        public VideoManager(ArchiveDevice device)
            : base(device)
        {
            this.folders = new VideoFolderList(device);
        }

        public IVideoFolderList Folders
        {
            get { return this.folders; }
        }

        public int VideoCount
        {
            get
            {
                int count = 0;
                foreach (IVideoFolder folder in this.folders)
                {
                    count += folder.Items.Count;
                }
                return count;
            }
        }

        /// <summary>Any file is kept as it is.</summary>
        public string[] SupportFileExtensions
        {
            get { return new string[] { "*" }; }
        }

        public IEncodeParams EncodeParams
        {
            get { return EPEncodeParams.Build(this.Device.DeviceInfo.ScreenSize, MediaType.Video, this.Device.DeviceInfo.OSPlatform); }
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
