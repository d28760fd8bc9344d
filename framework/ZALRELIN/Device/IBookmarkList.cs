namespace ZALRELIN.Device
{
    public interface IBookmarkList : IMobileList<IBookmark>, IDataItemList, IMobileListSync
    {
    }
}
