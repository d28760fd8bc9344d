namespace ZALRELIN.Device.Backup.Archive
{
    internal class PhotoFolder : MediaFolder, IPhotoFolder
    {
        private readonly PhotoList items;

        public PhotoFolder(ArchiveDevice device, IArchiveStore store, FolderRecord record)
            : base(device, store, record)
        {
            this.items = new PhotoList(device, this);
        }

        public IPhotoList Items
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
