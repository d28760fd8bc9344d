using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IPhotoManager : IMobileResManager, IMobileListSync, IMobileSync, IMobileReadSync, IMobileWriteSync, IFavoriteManager, IMediaCapacitability
    {
        IPhotoFolderList Folders { get; }

        int PhotoCount { get; }
    }
}
