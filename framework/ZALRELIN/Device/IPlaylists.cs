using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IPlaylists : IMobileList<IPlaylist>, IMobileReadSync, IMobileSync, IMobileWriteSync
    {
        IPlaylist Add(string name);

        IPlaylist Find(object id);
    }
}
