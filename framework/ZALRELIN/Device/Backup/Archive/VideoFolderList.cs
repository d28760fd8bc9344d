namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The video folders, kept in VideoFolders.xml.</summary>
    internal class VideoFolderList : MediaFolderList<VideoFolder, IVideoFolder>, IVideoFolderList
    {
        public VideoFolderList(ArchiveDevice device)
            : base(device, "VideoFolders.xml")
        {
        }

        protected override VideoFolder CreateItem(FolderRecord record)
        {
            return new VideoFolder(this.Device, this, record);
        }
    }
}
