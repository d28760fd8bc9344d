namespace ZALRELIN.Device
{
	public interface IObjectIdKeyDataItem : IDataItem
	{
		object Id { get; }
	}
}
