namespace DORLAVIO.Forms
{
	public enum WindowAnimateType
	{
		None,
		Fade
	}
}
