using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IMediaCategoryList : IEnumerable<IMediaCategory>
    {
    }
}
