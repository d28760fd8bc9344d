namespace ZALRELIN.Device
{
    public interface IMusicManager : IMobileResManager, IMobileListSync, IMediaCapacitability, IPlaylistManager
    {
        IAudioList Musics { get; }
    }
}
