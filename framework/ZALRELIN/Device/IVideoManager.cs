namespace ZALRELIN.Device
{
    public interface IVideoManager : IMobileResManager, IMobileListSync, IMediaCapacitability
    {
        IVideoFolderList Folders { get; }

        int VideoCount { get; }
    }
}
