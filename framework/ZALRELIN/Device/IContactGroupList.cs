namespace ZALRELIN.Device
{
    public interface IContactGroupList : IMobileList<IContactGroup>, IDataItemList, IMobileListSync
    {
        IContactGroup Add();
        IContactGroup Add(string name);
        IContactGroup Find(int id);
        IContactGroup Find(string name);
    }
}
