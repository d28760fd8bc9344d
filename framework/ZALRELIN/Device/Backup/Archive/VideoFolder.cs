namespace ZALRELIN.Device.Backup.Archive
{
    internal class VideoFolder : MediaFolder, IVideoFolder
    {
        private readonly VideoList items;

        public VideoFolder(ArchiveDevice device, IArchiveStore store, FolderRecord record)
            : base(device, store, record)
        {
            this.items = new VideoList(device, this);
        }

        public IVideoList Items
        {
            get { return this.items; }
        }

        internal override IMobileListSync MediaItems
        {
            get { return this.items; }
        }

        internal override bool EraseMedia()
        {
            return this.items.Erase();
        }
    }
}
