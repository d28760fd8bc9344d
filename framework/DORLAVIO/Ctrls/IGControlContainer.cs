namespace DORLAVIO.Ctrls
{
	/// <summary>A control or form that holds G controls.</summary>
	public interface IGControlContainer
	{
		GControls GControls { get; }

		/// <summary>The container holding this one, or null.</summary>
		IGControlContainer Parent { get; }
	}
}
