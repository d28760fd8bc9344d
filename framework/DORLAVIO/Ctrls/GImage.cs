using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using DORLAVIO.Engine;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// Shows Image, or else the skin image named by SkinName; ImageLocation loads a file or URL
	/// the way a PictureBox does.
	/// </summary>
	public class GImage : GControl, ISupportInitialize
	{
		private Image image;
		private PictureBoxSizeMode sizeMode = PictureBoxSizeMode.Normal;
		private string imageLocation;
		private bool needLoad;
		private int loadGeneration;
		private double opacity = 1D;

		public event AsyncCompletedEventHandler LoadCompleted;

		public GImage()
		{
			SetStyle(ControlStyles.Selectable, false);
			BackColor = Color.Transparent;
		}

		public Image Image
		{
			get { return image; }
			set { image = value; AdjustSize(); Invalidate(); }
		}

		[DefaultValue(PictureBoxSizeMode.Normal)]
		public PictureBoxSizeMode SizeMode
		{
			get { return sizeMode; }
			set { sizeMode = value; AdjustSize(); Invalidate(); }
		}

		[DefaultValue(0)]
		public int StateIndex { get; set; }

		/// <summary>The skin holds an image for SkinName.</summary>
		[Browsable(false)]
		public bool IsSkinValid
		{
			get { return SkinEngine.GetSkinImage(SkinName) != null; }
		}

		public Image ErrorImage { get; set; }

		public Image InitialImage { get; set; }

		[DefaultValue(InterpolationMode.Default)]
		public InterpolationMode InterpolationMode { get; set; }

		[DefaultValue(1D)]
		public double Opacity
		{
			get { return opacity; }
			set { opacity = Math.Max(0D, Math.Min(1D, value)); Invalidate(); }
		}

		[DefaultValue(null)]
		public string ImageLocation
		{
			get { return imageLocation; }
			set
			{
				imageLocation = value;
				needLoad = !string.IsNullOrEmpty(value);
				Invalidate();
			}
		}

		/// <summary>Loads ImageLocation now; ErrorImage is shown when it can't be read.</summary>
		public new void Load()
		{
			needLoad = false;
			loadGeneration++;
			try
			{
				Image = ReadImage(imageLocation);
			}
			catch (Exception)
			{
				Image = ErrorImage;
			}
		}

		public void CancelAsync()
		{
			loadGeneration++;
		}

		private void LoadAsync()
		{
			needLoad = false;
			int generation = ++loadGeneration;
			string location = imageLocation;
			if (InitialImage != null)
				image = InitialImage;
			ThreadPool.QueueUserWorkItem(delegate
			{
				Image loaded = null;
				Exception error = null;
				try
				{
					loaded = ReadImage(location);
				}
				catch (Exception ex)
				{
					error = ex;
				}
				SafeBeginInvoke(new MethodInvoker(delegate
				{
					if (generation != loadGeneration)
						return;
					Image = error == null ? loaded : ErrorImage;
					LoadCompleted?.Invoke(this, new AsyncCompletedEventArgs(error, false, null));
				}));
			});
		}

		private static Image ReadImage(string location)
		{
			Uri uri;
			byte[] data = Uri.TryCreate(location, UriKind.Absolute, out uri) && !uri.IsFile
				? new WebClient().DownloadData(uri)
				: File.ReadAllBytes(location);
			using (MemoryStream stream = new MemoryStream(data))
			using (Image read = Image.FromStream(stream))
				return new Bitmap(read);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		protected override void OnSkinChanged(EventArgs e)
		{
			AdjustSize();
			base.OnSkinChanged(e);
		}

		private Image Shown
		{
			get { return image ?? SkinEngine.GetSkinImage(SkinName); }
		}

		private void AdjustSize()
		{
			if (sizeMode == PictureBoxSizeMode.AutoSize && Shown != null)
				Size = Shown.Size;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (needLoad)
				LoadAsync();
			Image shown = Shown;
			if (shown != null && opacity > 0D)
			{
				if (InterpolationMode != InterpolationMode.Default && InterpolationMode != InterpolationMode.Invalid)
					e.Graphics.InterpolationMode = InterpolationMode;
				Rectangle dest = ImageBounds(shown.Size);
				if (opacity >= 1D)
				{
					e.Graphics.DrawImage(shown, dest);
				}
				else
				{
					using (ImageAttributes attributes = new ImageAttributes())
					{
						attributes.SetColorMatrix(new ColorMatrix { Matrix33 = (float)opacity });
						e.Graphics.DrawImage(shown, dest, 0, 0, shown.Width, shown.Height, GraphicsUnit.Pixel, attributes);
					}
				}
			}
			base.OnPaint(e);
		}

		private Rectangle ImageBounds(Size size)
		{
			Rectangle client = ClientRectangle;
			switch (sizeMode)
			{
				case PictureBoxSizeMode.StretchImage:
					return client;
				case PictureBoxSizeMode.CenterImage:
					return new Rectangle((client.Width - size.Width) / 2, (client.Height - size.Height) / 2, size.Width, size.Height);
				case PictureBoxSizeMode.Zoom:
					if (size.Width <= 0 || size.Height <= 0)
						return client;
					float scale = Math.Min((float)client.Width / size.Width, (float)client.Height / size.Height);
					int w = (int)(size.Width * scale), h = (int)(size.Height * scale);
					return new Rectangle((client.Width - w) / 2, (client.Height - h) / 2, w, h);
				default:
					return new Rectangle(Point.Empty, size);
			}
		}
	}
}
