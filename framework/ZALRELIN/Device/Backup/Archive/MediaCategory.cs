namespace ZALRELIN.Device.Backup.Archive
{
    internal class MediaCategory : IMediaCategory
    {
        public MediaCategory(MediaCategoryType categoryType)
        {
            this.CategoryType = categoryType;
        }

        public MediaCategoryType CategoryType { get; private set; }

        public string Title
        {
            get { return this.CategoryType.ToString(); }
        }
    }
}
