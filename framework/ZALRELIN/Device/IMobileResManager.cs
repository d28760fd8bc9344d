namespace ZALRELIN.Device
{
	/// <summary>Marks a manager of one kind of device resource.</summary>
	public interface IMobileResManager
	{
	}
}
