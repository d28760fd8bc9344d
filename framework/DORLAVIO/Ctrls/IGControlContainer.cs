namespace DORLAVIO.Ctrls
{
	/// <summary>A control or form that holds G controls.</summary>
	public interface IGControlContainer
	{
		GControls GControls { get; }
	}
}
