using System;

namespace ZALRELIN.Device.SEAndroid
{
    /// <summary>What a full wipe clears, in the order WipeManager takes them.</summary>
    [Flags]
    public enum WipeCategory
    {
        Apps = 0x1,
        Media = 0x2,
        Photo = 0x4,
        MemCard = 0x8,
        Parameters = 0x10,
        Network = 0x20,
    }
}
