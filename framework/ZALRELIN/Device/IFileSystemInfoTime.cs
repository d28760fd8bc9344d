using System;

namespace ZALRELIN.Device
{
    public interface IFileSystemInfoTime
    {
        DateTime CreationTime { get; }

        DateTime LastWriteTime { get; }

        DateTime LastAccessTime { get; }
    }
}
