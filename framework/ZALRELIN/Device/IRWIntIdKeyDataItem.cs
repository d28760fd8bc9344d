namespace ZALRELIN.Device
{
	/// <summary>An int-keyed item whose key can be set, e.g. once the device gave it one.</summary>
	public interface IRWIntIdKeyDataItem : IIntIdKeyDataItem
	{
		new int Id { set; }
	}
}
