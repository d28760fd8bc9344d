namespace DORLAVIO.Ctrls
{
	public enum EllipsisPosition
	{
		End
	}
}
