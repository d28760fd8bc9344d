using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DORLAVIO.Engine;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// An item of a GPhotoView with a thumbnail: BuildThumbnail() makes it (from FileName by
	/// default) off the UI thread once the item is shown; until then the CoverSkin shows.
	/// </summary>
	public class GPhotoItem : GCustomListViewItem
	{
		private Image thumbnail;
		private bool thumbnailError;
		private bool thumbnailQueued;

		public GPhotoItem()
		{
		}

		public GPhotoItem(string text)
		{
			Text = text;
		}

		[DefaultValue("")]
		public string CoverSkin { get; set; } = string.Empty;

		/// <summary>The image file the default BuildThumbnail reads.</summary>
		[DefaultValue(null)]
		public string FileName { get; set; }

		[Browsable(false)]
		public new GPhotoView Owner
		{
			get { return base.Owner as GPhotoView; }
		}

		/// <summary>Makes the thumbnail; the default reads FileName. Runs off the UI thread.</summary>
		protected virtual void BuildThumbnail()
		{
			if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName))
				return;
			try
			{
				using (FileStream stream = File.OpenRead(FileName))
				using (Image image = Image.FromStream(stream))
					BuildThumbnail(new Bitmap(image));
			}
			catch (Exception)
			{
				BuildThumbnailError();
			}
		}

		/// <summary>Shows image as the thumbnail.</summary>
		protected virtual void BuildThumbnail(Image image)
		{
			Image old = thumbnail;
			thumbnail = image;
			thumbnailError = false;
			if (old != null && old != image)
				old.Dispose();
			SafeBeginInvoke(new MethodInvoker(delegate { Invalidate(); }));
		}

		/// <summary>Shows the list's ErrorPhotoSkin instead of a thumbnail.</summary>
		protected void BuildThumbnailError()
		{
			thumbnailError = true;
			SafeBeginInvoke(new MethodInvoker(delegate { Invalidate(); }));
		}

		/// <summary>Drops the thumbnail and makes it again.</summary>
		public void RebuildThumb()
		{
			thumbnailError = false;
			thumbnailQueued = false;
			QueueThumbnail();
		}

		private void QueueThumbnail()
		{
			if (thumbnailQueued || IsDisposed)
				return;
			thumbnailQueued = true;
			ThreadPool.QueueUserWorkItem(delegate
			{
				if (!IsDisposed && !Disposing)
					BuildThumbnail();
			});
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Made when first painted: the item is in its list by then (list items are attached
			// after they are created, at the end of an update).
			QueueThumbnail();
			if (IsTile)
			{
				GPhotoView view = Owner;
				Image image = view != null && view.AlwaysShowCover ? null : thumbnail;
				if (image == null)
					image = SkinEngine.GetSkinImage(thumbnailError && view != null ? view.ErrorPhotoSkin : CoverSkin);
				if (image == null && view != null)
					image = SkinEngine.GetSkinImage(view.CoverSkin);
				if (image != null)
				{
					Rectangle icon = GetPortionRect(ItemBoundsPortion.Icon);
					if (view != null && view.SizeMode == GPhotoSizeMode.AutoFill)
						e.Graphics.DrawImage(image, icon, FillSource(image.Size, icon.Size), GraphicsUnit.Pixel);
					else
						e.Graphics.DrawImage(image, GButton.Align(icon, Fit(image.Size, icon.Size), ContentAlignment.MiddleCenter));
				}
			}
			base.OnPaint(e);
		}

		/// <summary>The largest part of the image with the cell's shape, centred.</summary>
		private static Rectangle FillSource(Size image, Size cell)
		{
			if (cell.Width <= 0 || cell.Height <= 0)
				return new Rectangle(Point.Empty, image);
			float scale = Math.Min((float)image.Width / cell.Width, (float)image.Height / cell.Height);
			int w = (int)(cell.Width * scale), h = (int)(cell.Height * scale);
			return new Rectangle((image.Width - w) / 2, (image.Height - h) / 2, w, h);
		}

		private static Size Fit(Size image, Size cell)
		{
			if (image.Width <= cell.Width && image.Height <= cell.Height || image.Width == 0 || image.Height == 0)
				return image;
			float scale = Math.Min((float)cell.Width / image.Width, (float)cell.Height / image.Height);
			return new Size((int)(image.Width * scale), (int)(image.Height * scale));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && thumbnail != null)
			{
				thumbnail.Dispose();
				thumbnail = null;
			}
			base.Dispose(disposing);
		}
	}
}
