using System;

namespace ZALRELIN.Device
{
    [Flags]
    public enum FileStreamAccess
    {
        Read = 1,
        ForWrite = 2,
        AllAccess = Read | ForWrite,
    }
}
