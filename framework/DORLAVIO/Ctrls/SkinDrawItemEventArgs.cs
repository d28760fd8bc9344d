using System;
using System.Drawing;

namespace DORLAVIO.Ctrls
{
	public delegate void SkinDrawItemEventHandler(object sender, SkinDrawItemEventArgs e);

	/// <summary>Lets a handler choose the colors a highlighted list entry is drawn in.</summary>
	public class SkinDrawItemEventArgs : EventArgs
	{
		public SkinDrawItemEventArgs(Color backColor, Color foreColor)
		{
			BackColor = backColor;
			ForeColor = foreColor;
		}

		public Color BackColor { get; set; }

		public Color ForeColor { get; set; }
	}
}
