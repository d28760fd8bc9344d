namespace ZALRELIN.Device
{
	/// <summary>A resource read from the device.</summary>
	public interface IMobileReadSync : IMobileSync
	{
		SyncState SyncState { get; }

		IAsyncTask Load(SyncCompletedHandler completed, object userState);
	}
}
