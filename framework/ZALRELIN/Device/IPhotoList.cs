using System;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IPhotoList : IMobileList<IPhoto>, IDataItemList, IEnumerable<IPhoto>
    {
        IPhoto Add(string destFileName);

        IPhoto Add(string destFileName, MediaType mediaType, DateTime createTime, DateTime modifiedTime);

        IPhoto Find(object id);
    }
}
