namespace ZALRELIN.Device
{
    public interface IDirectoryInfo : IFileSystemInfo
    {
    }
}
