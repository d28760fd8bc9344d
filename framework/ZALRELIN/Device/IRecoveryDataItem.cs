namespace ZALRELIN.Device
{
	/// <summary>An item that may have been read back from deleted data.</summary>
	public interface IRecoveryDataItem : IDataItem
	{
		RecoveryDataItemState RecoveryState { get; }

		void Recover();
	}
}
