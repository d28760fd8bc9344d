namespace DORLAVIO.Ctrls
{
	public enum GScrollBars
	{
		None,
		Horizontal,
		Vertical,
		Both
	}
}
