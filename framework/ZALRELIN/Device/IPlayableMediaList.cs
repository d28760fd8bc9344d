using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>
    /// All songs and videos of a media library.
    /// </summary>
    public interface IPlayableMediaList : IMobileList<IPlayableMedia>, IDataItemList, IEnumerable<IPlayableMedia>
    {
    }
}
