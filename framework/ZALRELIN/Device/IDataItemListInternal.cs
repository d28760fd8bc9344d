namespace ZALRELIN.Device
{
	/// <summary>What a data list offers the items it holds.</summary>
	public interface IDataItemListInternal
	{
		/// <summary>Called by an item whose state or content changed.</summary>
		void OnItemChanged(IDataItem item, DataItemAction action);

		/// <summary>Called by an item whose changes were accepted (commit) or rejected.</summary>
		void OnItemCommited(IDataItem item, bool commit);
	}
}
