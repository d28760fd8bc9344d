namespace ZALRELIN.Device
{
    public interface IFavoriteItems : IMobileList<IFavoriteItem>, IDataItemList
    {
        IFavoriteItem Add(object folderId, object photoId);
        IFavoriteItem FindById(object id);
        bool RemoveById(object id);
    }
}
