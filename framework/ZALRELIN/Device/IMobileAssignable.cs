namespace ZALRELIN.Device
{
	/// <summary>An object that can take over the values of another of its kind.</summary>
	public interface IMobileAssignable
	{
		void Assign(object source);
	}
}
