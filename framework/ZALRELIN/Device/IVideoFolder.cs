namespace ZALRELIN.Device
{
    public interface IVideoFolder : IMediaFolder
    {
        IVideoList Items { get; }
    }
}
