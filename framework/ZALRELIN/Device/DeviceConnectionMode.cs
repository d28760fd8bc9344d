using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// How a device is reached and what the connection allows.
    /// </summary>
    [Flags]
    public enum DeviceConnectionMode
    {
        None = 0,
        Read = 0x1,
        Write = 0x2,
        Backup = 0x4,
        BackupOnly = 0x8,
        USB = 0x10,
        SerialDebug = 0x20,
        FileSharing = 0x40,
        PhotoImport = 0x80,
        UmsAop = 0x100,
        Virtual = 0x200,
        libimobiledevice = 0x400,
        ConnectedNormal = 0x800,
    }
}
