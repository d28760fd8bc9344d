namespace ZALRELIN.Device
{
    public interface IPhotoManager : IMobileResManager, IMobileListSync, IFavoriteManager, IMediaCapacitability
    {
        IPhotoFolderList Folders { get; }

        int PhotoCount { get; }
    }
}
