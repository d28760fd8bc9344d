using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IPlaylistItems : IMobileList<IPlaylistItem>
    {
        IPlaylistItem Add(object mediaId);

        IPlaylistItem FindById(object id);

        bool RemoveById(object id);
    }
}
