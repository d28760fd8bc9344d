namespace ZALRELIN.Device
{
	/// <summary>A list whose changes are written back to the device as a whole or item by item.</summary>
	public interface IMobileListSync : IMobileSync
	{
		IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState);
	}
}
