namespace ZALRELIN.Device
{
	/// <summary>What a single-item save did to the item.</summary>
	public enum SyncItemAction
	{
		None = 0,
	}
}
