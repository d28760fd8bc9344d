using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface IVideoFolderList : IMobileList<IVideoFolder>, IDataItemList, IEnumerable<IVideoFolder>
    {
        IVideoFolder CameraFolder { get; }

        IVideoFolder Add(string path, MediaFolderCategory category);

        IVideoFolder Find(string path);
    }
}
