using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IMusicManager : IMobileResManager, IMobileReadSync, IMobileSync, IMobileWriteSync, IMobileListSync, IMediaCapacitability
    {
        IAudioList Musics { get; }

        IPlaylists Playlists { get; }
    }
}
