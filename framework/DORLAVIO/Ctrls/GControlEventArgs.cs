using System;

namespace DORLAVIO.Ctrls
{
	public delegate void GControlEventHandler(object sender, GControlEventArgs e);

	public class GControlEventArgs : EventArgs
	{
		public GControlEventArgs(GControl control)
		{
			Control = control;
		}

		public GControl Control { get; private set; }
	}
}
