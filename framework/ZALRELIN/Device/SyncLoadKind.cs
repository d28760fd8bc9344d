namespace ZALRELIN.Device
{
	/// <summary>How a load request treats a resource that is already loaded.</summary>
	public enum SyncLoadKind
	{
		// Loads only when not loaded yet.
		AutoLoad = 0,
		Quick = AutoLoad,
		Time = AutoLoad,
		SmartLoad = AutoLoad,
		// Loads again even when loaded.
		ForceLoad = 1,
		Forced = ForceLoad,
		SyncReload = ForceLoad,
		Full = ForceLoad,
		UI = ForceLoad,
		LocalBackup = 2,
		NotThumbnail = 3,
		BrowserDataLoad = 4,
		PreProcessingLoad = 5,
	}
}
