using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Connection events held back while a device restarts, so its return is not taken for a new
    /// device.
    /// </summary>
    [Flags]
    public enum PreventingEvents
    {
        None = 0,
        WaitReady = 0x1,
        OAIDisk = 0x2,
        AutodetectedPort = 0x4,
    }
}
