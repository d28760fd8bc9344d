using ZALRELIN.Device;

namespace TunesGo
{
    // Information of left file folder
    public interface INavigatePage
    {
        /// <summary>
        /// The device whose data LoadData reads. Set it before calling LoadData.
        /// </summary>
        IMobileDevice Device { get; set; }
        PageType PageType { get; }

        void LoadData();
    }
}
