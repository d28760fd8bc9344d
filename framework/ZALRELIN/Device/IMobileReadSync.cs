namespace ZALRELIN.Device
{
	/// <summary>A resource read from the device.</summary>
	public interface IMobileReadSync
	{
		SyncState SyncState { get; }

		MobileSyncSupports SyncSupports { get; }

		/// <summary>Changes whenever the content changes, so holders can tell their copy is old.</summary>
		int SyncVersion { get; }

		IAsyncTask Load(SyncCompletedHandler completed, object userState = null);
	}
}
