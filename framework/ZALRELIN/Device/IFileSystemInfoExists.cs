namespace ZALRELIN.Device
{
    public interface IFileSystemInfoExists
    {
        bool Exists { get; }
    }
}
