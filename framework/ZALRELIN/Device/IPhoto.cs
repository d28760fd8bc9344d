namespace ZALRELIN.Device
{
    public interface IPhoto : IVisualMedia
    {
        PhotoOrientation Orientation { get; }
    }
}
