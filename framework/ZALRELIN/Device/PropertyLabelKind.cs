using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Where a label comes from: built in (preset) or added by the user; a mask for lookups.
    /// </summary>
    [Flags]
    public enum PropertyLabelKind
    {
        Preset = 0x01,
        System = Preset,
        Standard = Preset,
        PCSide = Preset,
        Custom = 0x02,
        User = Custom,
        DeviceSide = Custom
    }
}
