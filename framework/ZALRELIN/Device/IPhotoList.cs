using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IPhotoList : IMobileList<IPhoto>
    {
        IPhoto Add(string destFileName);

        IPhoto Add(string destFileName, MediaType mediaType, DateTime createTime, DateTime modifiedTime);

        IPhoto Find(object id);
    }
}
