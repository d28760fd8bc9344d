using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IPlaylistItems : IMobileList<IPlaylistItem>, IDataItemList, IEnumerable<IPlaylistItem>
    {
        IPlaylistItem Add(object mediaId);

        IPlaylistItem FindById(object id);

        bool RemoveById(object id);
    }
}
