using System;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// Base of the items read from a backup file, which is never written back: saving reports
    /// failure, as DataItem's does.
    /// </summary>
    internal abstract class DeviceObject<T> : DataItem<T>
        where T : class, ICloneable, new()
    {
    }
}
