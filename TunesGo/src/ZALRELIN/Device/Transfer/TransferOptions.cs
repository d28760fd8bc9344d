using System;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>How a transfer treats the destination; DeleteAllBeforeCopy erases each kind there before copying.</summary>
    [Flags]
    public enum TransferOptions
    {
        None = 0,
        Overwrite = 0x1,
        Backup = 0x2,
        DeviceToIOS = 0x4,
        AllowClean = 0x8,
        DeleteAllBeforeCopy = 0x10,
        OperateRecycle = 0x20,
        OperateWallPaper = 0x40,
    }
}
