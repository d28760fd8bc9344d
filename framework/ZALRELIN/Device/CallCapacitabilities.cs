using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// What a call log manager supports.
    /// </summary>
    [Flags]
    public enum CallCapacitabilities
    {
        None = 0,
        Normal = 0x1,
    }
}
