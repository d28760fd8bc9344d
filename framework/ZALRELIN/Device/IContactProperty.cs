namespace ZALRELIN.Device
{
    public interface IContactProperty : IDataItem, IIntIdKeyDataItem
    {
        new int Id { get; set; }
    }
}
