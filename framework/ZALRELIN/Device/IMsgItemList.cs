namespace ZALRELIN.Device
{
    public interface IMsgItemList : IMobileList<IMsgItem>, IDataItemList, IMobileListSync
    {
        IMsgItem Add(string number, string body);
    }
}
