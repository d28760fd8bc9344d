using System;

namespace ZALRELIN.Device
{
	/// <summary>Why a resource is asked to get ready for writing (flags).</summary>
	[Flags]
	public enum PurposeOfPrepareSave
	{
		None = 0,
		// Items are added to what the resource already holds.
		Add = 0x1,
		Prepare_Save_Add = Add,
		PrepareSaveExistingData = Add,
		LoadIncremental = Add,
		BackupToMobile = Add,
		Overridden = Add,
		SAVEFOR_SYNC = Add,
		// What the resource holds is erased first.
		Erase = 0x2,
		Prepare_Save_Erase = Erase,
		EraseDataOnDevice = Erase,
		Wipe = Erase,
		Restore_EraseAllData = Erase,
		LoadForErase = Erase,
		RestoreAfterErase = Erase,
		PrepareSaveEraseAndSync = Erase,
		Overwrite = Erase,
		CopyAll = Erase,
		FormatBackup = Erase,
		Backup = 0x4,
		Resotre = 0x8,
		// The resource is read again after items were written to it.
		PrepareSaveAfterImport = 0x10,
		RefreshThrad = PrepareSaveAfterImport,
	}
}
