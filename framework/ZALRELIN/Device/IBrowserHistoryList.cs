namespace ZALRELIN.Device
{
    public interface IBrowserHistoryList : IMobileList<IBrowserHistory>, IDataItemList, IMobileListSync
    {
    }
}
