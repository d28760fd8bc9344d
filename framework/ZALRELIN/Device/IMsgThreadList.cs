namespace ZALRELIN.Device
{
    public interface IMsgThreadList : IMobileList<IMsgThread>, IDataItemList, IMobileListSync
    {
        IMsgThread Find(string[] numbers);
    }
}
