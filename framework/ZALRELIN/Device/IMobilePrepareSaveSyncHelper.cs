namespace ZALRELIN.Device
{
	public static class IMobilePrepareSaveSyncHelper
	{
		/// <summary>Gets the resource ready for the purpose; the same as PrepareSave.</summary>
		public static IAsyncTask CheckSave(this IMobilePrepareSaveSync sync, PurposeOfPrepareSave purpose, SyncCompletedHandler completed = null, object userState = null)
		{
			return sync.PrepareSave(purpose, completed, userState);
		}
	}
}
