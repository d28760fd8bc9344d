using System;

namespace ZALRELIN.Device
{
    public interface IDeviceFileInfo
    {
        string Name { get; }

        string Path { get; }

        long Length { get; }

        FileSystemType FileType { get; }

        FileAttribute FileAttributes { get; }

        bool IsFolder { get; }

        bool HasChildFolder { get; }

        string ShortCutPath { get; }

        DateTime CreationTime { get; }

        DateTime LastWriteTime { get; }
    }
}
