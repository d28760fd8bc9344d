namespace ZALRELIN.Device
{
	/// <summary>A resource read from the device whose changes are also written back to it.</summary>
	public interface IMobileSync : IMobileReadSync, IMobileWriteSync
	{
		MobileSyncMethods SupportSyncMethods { get; }
	}
}
