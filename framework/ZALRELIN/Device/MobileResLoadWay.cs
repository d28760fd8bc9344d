using System;

namespace ZALRELIN.Device
{
	/// <summary>What an app-data manager loads (flags).</summary>
	[Flags]
	public enum MobileResLoadWay
	{
		None = 0,
		Normal = None,
		Std = None,
		ThreadsThreadMessages = 0x1,
		Recovery = 0x2,
		LoadDeleted = Recovery,
		RecoveryMsg = 0x4,
		Match = 0x8,
		File = 0x10,
		EraserBackup = 0x20,
		All = ThreadsThreadMessages | Recovery | RecoveryMsg | File,
		LoadAll = All,
	}
}
