using ZALRELIN.Device;

namespace TunesGo
{
    /// <summary>A page MainPage switches to by its PageType.</summary>
    public class NavigatePage : BasePage, INavigatePage
    {
        private readonly PageType pageType;

        public NavigatePage(IMobileDevice device, PageType pageType)
        {
            this.device = device;
            this.pageType = pageType;
        }

        public PageType PageType
        {
            get { return pageType; }
        }

        public virtual void LoadData()
        {
        }
    }
}
