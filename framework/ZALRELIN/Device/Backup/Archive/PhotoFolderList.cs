namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The photo albums, kept in PhotoFolders.xml.</summary>
    internal class PhotoFolderList : MediaFolderList<PhotoFolder, IPhotoFolder>, IPhotoFolderList
    {
        public PhotoFolderList(ArchiveDevice device)
            : base(device, "PhotoFolders.xml")
        {
        }

        protected override PhotoFolder CreateItem(FolderRecord record)
        {
            return new PhotoFolder(this.Device, this, record);
        }
    }
}
