namespace ZALRELIN.Device
{
	public interface ILongIdKeyDataItem : IDataItem
	{
		long Id { get; }
	}
}
