using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Kind of a file system entry; flags, so a listing can ask for several kinds at once.
    /// </summary>
    [Flags]
    public enum FileSystemType
    {
        File = 1,
        Directory = 2,
        Folder = Directory,
        Link = 4,
        SymbolicLink = Link,
    }
}
