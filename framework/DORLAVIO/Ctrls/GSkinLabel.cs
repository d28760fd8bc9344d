namespace DORLAVIO.Ctrls
{
	/// <summary>A label drawn over its BackgroundSkin, such as a count badge.</summary>
	public class GSkinLabel : GLabel
	{
	}
}
