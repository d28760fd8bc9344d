namespace ZALRELIN.Device
{
	/// <summary>Lets a data list set the state of the items it adds.</summary>
	internal interface IDataItemState
	{
		void SetState(DataItemState state);
	}
}
