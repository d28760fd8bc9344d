namespace ZALRELIN.Device
{
    public interface IMediaFolder : IBaseFolder
    {
        string Path { get; }
    }
}
