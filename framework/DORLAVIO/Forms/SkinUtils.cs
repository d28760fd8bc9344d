using System;
using System.Drawing;

namespace DORLAVIO.Forms
{
	public static class SkinUtils
	{
		private static int pixelsPerInch;

		/// <summary>The screen's DPI (96 when it can't be read).</summary>
		public static int PixelsPerInch
		{
			get
			{
				if (pixelsPerInch == 0)
				{
					try
					{
						using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
							pixelsPerInch = (int)g.DpiX;
					}
					catch (Exception)
					{
					}
					if (pixelsPerInch <= 0)
						pixelsPerInch = 96;
				}
				return pixelsPerInch;
			}
		}
	}
}
