namespace ZALRELIN.Device
{
	/// <summary>Whether an item was read back from deleted data.</summary>
	public enum RecoveryDataItemState
	{
		Normal = 0,
		Recovered = 1,
	}
}
