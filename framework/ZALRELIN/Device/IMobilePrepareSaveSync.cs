namespace ZALRELIN.Device
{
	/// <summary>A resource that must get ready before items are written to it.</summary>
	public interface IMobilePrepareSaveSync
	{
		IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed = null, object userState = null);

		IAsyncTask ClearAll(SyncCompletedHandler completed = null, object userState = null);
	}
}
