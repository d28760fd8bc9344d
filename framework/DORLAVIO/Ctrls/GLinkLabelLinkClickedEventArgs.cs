using System;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	public delegate void GLinkLabelLinkClickedEventHandler(object sender, GLinkLabelLinkClickedEventArgs e);

	public class GLinkLabelLinkClickedEventArgs : EventArgs
	{
		public GLinkLabelLinkClickedEventArgs(MouseButtons button)
		{
			Button = button;
		}

		public MouseButtons Button { get; private set; }
	}
}
