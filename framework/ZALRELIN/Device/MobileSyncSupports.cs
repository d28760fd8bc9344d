using System;

namespace ZALRELIN.Device
{
	/// <summary>What a readable/writable resource supports (flags).</summary>
	[Flags]
	public enum MobileSyncSupports
	{
		None = 0,
		Read = 0x1,
		Load = Read,
		SupportLoad = Read,
		CanLoad = Read,
		ReadSupport = Read,
		GetSupport = Read,
		ReadSync = Read,
		ReadOnly = Read,
		OneWaySyncMask = Read,
		BASE_INFO = Read,
		// Bit 2: items can be written to the resource.
		Write = 0x2,
		Save = Write,
		WriteSupport = Write,
		Sync = Write,
		PhoneSync = Write,
		Download = Write,
		AddNew = 0x4,
		Delete = 0x8,
		Clear = 0x10,
		ClearAll = Clear,
		// Items are listed from the resource: they are read too.
		List = 0x20 | Read,
		Synchronous = 0x40,
		Asynchronous = 0x80,
		Thumbnail = 0x100,
		MetaInfo = 0x200,
		Temporary = 0x400,
		SyncRecorded = 0x800,
		SyncManual = 0x1000,
		SyncAfterConnected = 0x2000,
		Backup = 0x4000,
		All = Read | Write | AddNew | Delete | Clear | List,
		AllWithoutDelete = All & ~Delete,
	}
}
