namespace ZALRELIN.Device
{
    public interface IFileSystemObject
    {
        string Name { get; }
    }
}
