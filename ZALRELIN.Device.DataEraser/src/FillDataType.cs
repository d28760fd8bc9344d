/*
 * Declares an internal enum of four fill kinds with fixed values zero through three.
 */
using ZALRELIN.Device;
using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.PrivateData;

namespace ZALRELIN.Device.DataEraser
{
    enum FillDataType
    {
        Zero = 0x0,
        One = 0x1,
        File = 0x2,
        Rand = 0x3
    }
}
