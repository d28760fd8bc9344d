using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IPhotoFolderList : IMobileList<IPhotoFolder>
    {
        IPhotoFolder CameraFolder { get; }

        IPhotoFolder Add(string path, MediaFolderCategory category);

        IPhotoFolder Find(string path);
    }
}
