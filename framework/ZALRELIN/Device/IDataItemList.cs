namespace ZALRELIN.Device
{
	/// <summary>A list of data items whose changes are tracked.</summary>
	public interface IDataItemList
	{
		event DataItemChangeEventHandler ItemChanging;

		event DataItemChangeEventHandler ItemChanged;

		event DataItemCommitEventHandler ItemCommiting;

		event DataItemCommitEventHandler ItemCommited;

		bool Modified { get; }

		void RejectChanges();
	}
}
