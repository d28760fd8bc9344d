namespace ZALRELIN.Device
{
    /// <summary>
    /// An entry of a device file system listing.
    /// </summary>
    public interface IFileSystemInfo : IFileSystemObject, IFileSystemInfoExists, IFileSystemInfoTime
    {
        string FullName { get; }

        string Extension { get; }

        FileSystemType FileType { get; }
    }
}
