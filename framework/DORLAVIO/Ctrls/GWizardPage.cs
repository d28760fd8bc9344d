namespace DORLAVIO.Ctrls
{
	/// <summary>One step of a GWizardControl.</summary>
	public class GWizardPage : GScrollableControl
	{
	}
}
