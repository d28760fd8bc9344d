using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Access rights of a device file; Normal is a file that can be read and written.
    /// </summary>
    [Flags]
    public enum FileAttribute
    {
        None = 0,
        Readable = 1,
        Writable = 2,
        Normal = Readable | Writable,
    }
}
