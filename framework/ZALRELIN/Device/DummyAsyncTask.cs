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
	}
}
