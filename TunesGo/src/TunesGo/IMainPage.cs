/*
 * Main page contract over IResPage: it tracks the current navigation button, switches between
 * PageType pages, refreshes one page's data, releases resource pages, and starts connecting to a
 * device.
 */
using System.Windows.Forms;
using TunesGo.DeviceRes;
using ZALRELIN.Device;

namespace TunesGo
{
    public interface IMainPage:IResPage
    {
        DORLAVIO.Ctrls.GButton CurrentButton { get; set; }

        void ShowPage(PageType pageType);

        void ReleaseResPages();
        // Connect Device
        void StartConnect(IMobileDevice device);
        void RefreshData(PageType pageType);
    }
}
