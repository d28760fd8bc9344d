namespace ZALRELIN.Device
{
	/// <summary>What happened to an item of a data list.</summary>
	public enum DataItemAction
	{
		Add = 0,
		Added = Add,
		Insert = Add,
		Created = Add,
		NewsSent = Add,
		Remove = 1,
		Removed = Remove,
		Delete = Remove,
		// Some lists handle Modified, Changed and NewsSent as three different actions.
		Changed = Remove,
		Modify = 2,
		Modified = Modify,
		Update = Modify,
		Updated = Modify,
		ItemModified = Modify,
		Clear = 3,
		Cleared = Clear,
	}
}
