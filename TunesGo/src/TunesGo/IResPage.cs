/*
 * Base page contract: holds the device it shows and loads its data on request.
 */
using System.Windows.Forms;
using TunesGo.DeviceRes;
using ZALRELIN.Device;

namespace TunesGo
{
    public interface IResPage
    {
        IMobileDevice Device { get; set; }

        void LoadData();
    }
}
