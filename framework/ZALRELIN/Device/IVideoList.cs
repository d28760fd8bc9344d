using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IVideoList : IMobileList<IVideo>, IDataItemList, IEnumerable<IVideo>
    {
        IVideo Add(string destFileName);

        IVideo Add(string destFileName, MediaCategoryType category);
    }
}
