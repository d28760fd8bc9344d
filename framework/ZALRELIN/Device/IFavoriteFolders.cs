namespace ZALRELIN.Device
{
    public interface IFavoriteFolders : IMobileList<IFavoriteFolder>, IDataItemList, IMobileListSync
    {
        IFavoriteFolder Add(object defaultFolderId, string name);
        IFavoriteFolder Add(object defaultFolderId, FavoriteSubClass subClass, string name);
        IFavoriteFolder Find(object id);
    }
}
