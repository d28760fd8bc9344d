namespace DORLAVIO.Forms
{
	/// <summary>How a form appears or goes away.</summary>
	public class WindowTransition
	{
		public WindowAnimateType AnimateType { get; set; }
	}
}
