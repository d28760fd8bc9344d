namespace DORLAVIO.Ctrls
{
	/// <summary>A one-line edit box.</summary>
	public class GEdit : GTextBox
	{
	}
}
