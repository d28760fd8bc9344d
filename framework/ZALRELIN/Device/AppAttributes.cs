using System;

namespace ZALRELIN.Device
{
    [Flags]
    public enum AppAttributes
    {
        None = 0,
        Active = 1,
        Mask_CanSoloCopy = 2,
        System_App = 4,
        System = System_App,
        UpgradeSystem = 8,
        DevelopedApp = 0x10,
    }
}
