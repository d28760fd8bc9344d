namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The videos of a folder, kept in Videos.xml.</summary>
    internal class VideoList : MediaList<Video, IVideo>, IVideoList
    {
        public VideoList(ArchiveDevice device, MediaFolder folder)
            : base(device, "Videos.xml", folder)
        {
        }

        public IVideo Add(string destFileName)
        {
            return this.Add(destFileName, MediaCategoryType.Video);
        }

        public IVideo Add(string destFileName, MediaCategoryType category)
        {
            return this.AddFile(destFileName, null, MediaType.Video, category);
        }

        protected override Video CreateItem(MediaRecord record)
        {
            return new Video(this.Device, this, record);
        }
    }
}
