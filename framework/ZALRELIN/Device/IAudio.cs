namespace ZALRELIN.Device
{
    public interface IAudio : IPlayableMedia
    {
    }
}
