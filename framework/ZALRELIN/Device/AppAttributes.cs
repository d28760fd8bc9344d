using System;

namespace ZALRELIN.Device
{
    [Flags]
    public enum AppAttributes
    {
        None = 0,
        Active = 1,
        Mask_CanSoloCopy = 2,
    }
}
