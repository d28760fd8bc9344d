namespace ZALRELIN.Device
{
	/// <summary>Result of saving one item.</summary>
	public class SyncItemCompletedEventArgs : SyncCompletedEventArgs
	{
		public SyncItemCompletedEventArgs(object userState, object item, SyncResult result, int errorCode, string errorText, SyncItemAction action)
			: base(userState, result, errorCode, errorText)
		{
			this.Item = item;
			this.Action = action;
		}

		public object Item { get; private set; }

		public SyncItemAction Action { get; private set; }
	}
}
