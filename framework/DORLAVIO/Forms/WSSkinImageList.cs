using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Engine;

namespace DORLAVIO.Forms
{
	/// <summary>Fills an ImageList from a skin image strip cut into ImageSize pieces.</summary>
	public class WSSkinImageList : Component
	{
		private ImageList imageList;
		private string skinName = string.Empty;

		public ImageList ImageList
		{
			get { return imageList; }
			set { imageList = value; Fill(); }
		}

		public string SkinName
		{
			get { return skinName; }
			set { skinName = value ?? string.Empty; Fill(); }
		}

		private void Fill()
		{
			Image strip = SkinEngine.GetSkinImage(skinName);
			if (imageList == null || strip == null)
				return;
			imageList.Images.Clear();
			Size size = imageList.ImageSize;
			for (int x = 0; x + size.Width <= strip.Width; x += size.Width)
			{
				Bitmap piece = new Bitmap(size.Width, size.Height);
				using (Graphics g = Graphics.FromImage(piece))
					g.DrawImage(strip, new Rectangle(Point.Empty, size), new Rectangle(x, 0, size.Width, size.Height), GraphicsUnit.Pixel);
				imageList.Images.Add(piece);
			}
		}
	}
}
