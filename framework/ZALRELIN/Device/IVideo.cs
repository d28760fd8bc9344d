namespace ZALRELIN.Device
{
    public interface IVideo : IPlayableMedia, IVisualMedia
    {
    }
}
