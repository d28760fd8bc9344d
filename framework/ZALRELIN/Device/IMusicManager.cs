namespace ZALRELIN.Device
{
    public interface IMusicManager : IMobileResManager, IMobileListSync, IMediaCapacitability
    {
        IAudioList Musics { get; }

        IPlaylists Playlists { get; }
    }
}
