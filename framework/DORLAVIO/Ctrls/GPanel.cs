namespace DORLAVIO.Ctrls
{
	/// <summary>A plain container of G controls.</summary>
	public class GPanel : GScrollableControl
	{
	}
}
