using System;
using System.Drawing;

namespace DORLAVIO.Forms
{
	public delegate void SkinPaintEventHandler(object sender, SkinPaintEventArgs e);

	public class SkinPaintEventArgs : EventArgs
	{
		public SkinPaintEventArgs(Graphics graphics, Rectangle clipRectangle)
		{
			Graphics = graphics;
			ClipRectangle = clipRectangle;
		}

		public Graphics Graphics { get; private set; }

		public Rectangle ClipRectangle { get; private set; }
	}
}
