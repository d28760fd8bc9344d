namespace ZALRELIN.Device
{
	/// <summary>Edit state of a data item against the device.</summary>
	public enum DataItemState
	{
		Unchanged = 0,
		None = Unchanged,
		Ok = Unchanged,
		Normal = Unchanged,
		Active = Unchanged,
		Original = Unchanged,
		Loaded = Unchanged,
		Complete = Unchanged,
		Synced = Unchanged,
		Synchronized = Unchanged,
		New = 1,
		Added = New,
		Add = New,
		CreateNew = New,
		Modified = 2,
		Edited = Modified,
		SetModified = Modified,
		Deleted = 3,
		Removed = Deleted,
		Delete = Deleted,
		// The item could not be read or written.
		Bad = 4,
	}
}
