using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IVideoManager : IMobileResManager, IMobileReadSync, IMobileSync, IMobileWriteSync, IMobileListSync, IMediaCapacitability
    {
        IVideoFolderList Folders { get; }

        int VideoCount { get; }
    }
}
