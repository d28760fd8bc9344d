using System;

namespace ZALRELIN.Device
{
	/// <summary>How changes are written to a resource (flags).</summary>
	[Flags]
	public enum MobileSyncMethods
	{
		None = 0,
		Read = 0x1,
		Load = Read,
		Loading = Read,
		ReadAll = Read,
		Pull = Read,
		Base = Read,
		Write = 0x2,
		Save = Write,
		Push = Write,
		SaveChanges = Write,
		ReadWrite = Read | Write,
		Delete = 0x4,
		Add = 0x8,
		Append = Add,
		// The whole list is written at once.
		List = 0x10,
		Batch = List,
		batch = List,
		ListSync = List,
		AllSync = List,
		Cover = List,
		BatchListSync = List,
		PublicList = List,
		BatchAPI = List,
		// Items are written one by one.
		Item = 0x20,
		ItemSync = Item,
		SingleItemSync = Item,
		SingleSync = Item,
		ItemByItem = Item,
		Partial = Item,
		PublicItem = Item,
		SingleAPI = Item,
		Mask = List | Item,
		Transaction = 0x40,
		Transactional = Transaction,
		MobileTransaction = Transaction,
		Support_Sync_Transaction = Transaction,
		TransactionSync = Transaction,
		PublicTransaction = Transaction,
		smart = 0x80,
		AutoSave = smart,
		Synchronous = 0x100,
		Asynchronous = 0x200,
		BatAsynchronous = Asynchronous,
		AsyncCallbackAndPooling = Asynchronous,
		Merge = 0x400,
		CancelChanges = 0x800,
	}
}
