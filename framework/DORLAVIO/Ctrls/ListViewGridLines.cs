using System;

namespace DORLAVIO.Ctrls
{
	[Flags]
	public enum ListViewGridLines
	{
		None = 0,
		Horizontal = 1,
		ColumnLines = 2,
		Both = Horizontal | ColumnLines
	}
}
