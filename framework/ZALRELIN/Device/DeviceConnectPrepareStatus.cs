using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Result of checking whether a device can be connected; None means nothing is there.
    /// </summary>
    [Flags]
    public enum DeviceConnectPrepareStatus
    {
        None = 0,
        NoDevice = None,
        DriverOK = 0x1,
        BackupOK = 0x2,
        AllReady = DriverOK | BackupOK,
        Connect = AllReady,
        Process = AllReady,
    }
}
