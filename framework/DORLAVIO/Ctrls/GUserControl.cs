namespace DORLAVIO.Ctrls
{
	/// <summary>Base of the program's pages and composite controls.</summary>
	public class GUserControl : GScrollableControl
	{
	}
}
