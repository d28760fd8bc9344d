/*
 * Direction of a copy operation, with values 0 to 2 for its three source-and-target pairs.
 */
using System.Windows.Forms;

namespace TunesGo.Controls
{
    public enum OperateType : int
    {
        DeviceToDevice,
        iTunesToDevice,
        DeviceToiTunes
    }
}
