using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>A photo tree node for one category (All Photos, Photo Stream ...); its albums go under it.</summary>
    public class CategoryNode : ResNode, ICategoryNode
    {
        private readonly MediaFolderCategory category;
        private PhotoPage photoPage;

        public CategoryNode(string text, string iconSkinName, MediaFolderCategory category)
            : base(text, iconSkinName)
        {
            this.category = category;
        }

        public MediaFolderCategory Category
        {
            get { return category; }
        }

        /// <summary>Built on first request and reused afterwards.</summary>
        public override IResPage ResPage
        {
            get
            {
                if (photoPage == null)
                    photoPage = new PhotoPage(this);
                return photoPage;
            }
        }
    }
}
