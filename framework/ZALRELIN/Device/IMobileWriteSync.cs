namespace ZALRELIN.Device
{
	/// <summary>A resource whose changes are written back to the device.</summary>
	public interface IMobileWriteSync
	{
		IAsyncTask Save(SyncCompletedHandler completed = null, object userState = null);
	}
}
