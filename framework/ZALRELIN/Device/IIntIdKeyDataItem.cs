namespace ZALRELIN.Device
{
	public interface IIntIdKeyDataItem : IDataItem
	{
		int Id { get; }
	}
}
