namespace ZALRELIN.Device
{
	/// <summary>An item whose changes can be written to the device by itself.</summary>
	public interface IMobileItemSync
	{
		IAsyncTask Save(SyncItemCompletedHandler completed = null, object userState = null);
	}
}
