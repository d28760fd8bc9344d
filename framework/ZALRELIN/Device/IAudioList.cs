using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IAudioList : IMobileList<IAudio>, IDataItemList, IEnumerable<IAudio>
    {
        IAudio Add(string destFileName);

        IAudio Add(string destFileName, MediaCategoryType category);

        IAudio Find(object id);

        IAudio Find(string path);
    }
}
