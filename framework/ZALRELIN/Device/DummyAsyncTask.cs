namespace ZALRELIN.Device
{
	/// <summary>A task that is already done when created, with the given outcome.</summary>
	public class DummyAsyncTask : AsyncTask
	{
		public DummyAsyncTask(bool success, SyncCompletedHandler completed, object userState)
			: base(completed, userState)
		{
			this.Complete(new SyncCompletedEventArgs(userState, success ? SyncResult.Success : SyncResult.Failed, 0, null));
		}

		/// <summary>A done single-item save, reported to the item handler.</summary>
		public DummyAsyncTask(bool success, SyncItemCompletedHandler completed, object userState)
			: base(null, userState)
		{
			if (completed != null)
			{
				this.Completed += (sender, e) => completed(sender, new SyncItemCompletedEventArgs(e.UserState, null, e.Result, e.ErrorCode, e.ErrorText, SyncItemAction.None));
			}
			this.Complete(new SyncCompletedEventArgs(userState, success ? SyncResult.Success : SyncResult.Failed, 0, null));
		}
	}
}
