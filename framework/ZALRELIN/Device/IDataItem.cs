namespace ZALRELIN.Device
{
	/// <summary>An item of device data whose edits are tracked until accepted or rejected.</summary>
	public interface IDataItem
	{
		object Record { get; }

		object OriginalRecord { get; }

		DataItemState ItemState { get; }

		bool Modified { get; }

		void BeginEdit();

		void EndEdit();

		void CancelEdit();

		void SetModified();

		void Delete();

		void AcceptChanges();

		void RejectChanges();

		void Attach(IDataItemListInternal owner);

		void Detach();
	}
}
