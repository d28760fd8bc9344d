namespace ZALRELIN.Device
{
	/// <summary>A resource kept in step with the device.</summary>
	public interface IMobileSync
	{
		MobileSyncSupports SyncSupports { get; }

		/// <summary>Changes whenever the content changes, so holders can tell their copy is old.</summary>
		int SyncVersion { get; }
	}
}
