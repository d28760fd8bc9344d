using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IPhotoFolderList : IMobileList<IPhotoFolder>, IDataItemList, IEnumerable<IPhotoFolder>
    {
        IPhotoFolder CameraFolder { get; }

        IPhotoFolder Add(string path, MediaFolderCategory category);

        IPhotoFolder Find(string path);

        void Clear();
    }
}
