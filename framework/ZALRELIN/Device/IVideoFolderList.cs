using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IVideoFolderList : IMobileList<IVideoFolder>
    {
        IVideoFolder CameraFolder { get; }

        IVideoFolder Add(string path, MediaFolderCategory category);

        IVideoFolder Find(string path);
    }
}
