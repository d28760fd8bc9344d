namespace ZALRELIN.Device
{
    public interface IContactProperty : IDataItem, IIntIdKeyDataItem
    {
    }
}
