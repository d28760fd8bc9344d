namespace ZALRELIN.Device
{
    public interface IPlayableMedia : IMedia, IBaseMetaInfo
    {
        double Duration { get; }
    }
}
