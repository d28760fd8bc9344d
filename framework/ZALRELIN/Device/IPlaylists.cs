using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IPlaylists : IMobileList<IPlaylist>, IDataItemList, IEnumerable<IPlaylist>, IMobileListSync
    {
        IPlaylist Add(string name);

        IPlaylist Find(object id);
    }
}
