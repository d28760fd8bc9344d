namespace ZALRELIN.Device
{
	/// <summary>
	/// Marks an item keyed by a number; its one implementer, a music category, gives the key through
	/// its own interface.
	/// </summary>
	public interface ILongIdKeyDataItem
	{
	}
}
