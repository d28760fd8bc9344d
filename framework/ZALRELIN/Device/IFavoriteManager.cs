namespace ZALRELIN.Device
{
    public interface IFavoriteManager
    {
        IFavoriteFolders FavoriteFolders { get; }
    }
}
