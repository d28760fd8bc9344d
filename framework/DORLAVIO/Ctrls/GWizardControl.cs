namespace DORLAVIO.Ctrls
{
	/// <summary>A page control whose pages are the steps of a wizard.</summary>
	public class GWizardControl : GPageControl
	{
	}
}
