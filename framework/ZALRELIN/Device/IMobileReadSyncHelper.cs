namespace ZALRELIN.Device
{
	public static class IMobileReadSyncHelper
	{
		/// <summary>
		/// Loads the resource, unless the kind is AutoLoad and it is already loaded; then the returned
		/// task is already done and succeeded.
		/// </summary>
		public static IAsyncTask Load(this IMobileReadSync sync, SyncLoadKind kind = SyncLoadKind.AutoLoad, SyncCompletedHandler completed = null, object userState = null)
		{
			if (kind == SyncLoadKind.AutoLoad && sync.SyncState == SyncState.Loaded)
			{
				return new DummyAsyncTask(true, completed, userState);
			}
			return sync.Load(completed, userState);
		}
	}
}
