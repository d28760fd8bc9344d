using System;

namespace ZALRELIN.Device
{
    [Flags]
    public enum ConnectionOptions
    {
        None = 0,
        AckReady = 0x1,
    }
}
