using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>A list of GPhotoItems shown as thumbnail tiles or as rows under columns.</summary>
	public class GPhotoView : GCustomListView
	{
		private readonly GControlCollection<GPhotoItem> photoItems;
		private Size thumbSize = new Size(96, 96);

		public GPhotoView()
			: base(View.LargeIcon)
		{
			photoItems = new GControlCollection<GPhotoItem>(GControls);
		}

		[Browsable(false)]
		public new GControlCollection<GPhotoItem> Items
		{
			get { return photoItems; }
		}

		[Browsable(false)]
		public new List<GPhotoItem> SelectedItems
		{
			get { return base.SelectedItems.ConvertAll(item => (GPhotoItem)item); }
		}

		[Browsable(false)]
		public new GPhotoItem SelectedItem
		{
			get { return (GPhotoItem)base.SelectedItem; }
			set { base.SelectedItem = value; }
		}

		/// <summary>Size of a thumbnail tile.</summary>
		public Size ThumbSize
		{
			get { return thumbSize; }
			set { thumbSize = value; LayoutItems(); }
		}

		[DefaultValue(ThumbnailSize.Microscopic)]
		public ThumbnailSize ThumbnailSize { get; set; }

		[DefaultValue(GPhotoSizeMode.ZoomToFit)]
		public GPhotoSizeMode SizeMode { get; set; }

		[DefaultValue("")]
		public string CoverSkin { get; set; } = string.Empty;

		[DefaultValue("")]
		public string ErrorPhotoSkin { get; set; } = string.Empty;

		/// <summary>Shows the cover skin instead of the thumbnails.</summary>
		[DefaultValue(false)]
		public bool AlwaysShowCover { get; set; }

		protected override Size GetTileSize(GCustomListViewItem item)
		{
			return item.Text.Length == 0 ? thumbSize : new Size(thumbSize.Width, thumbSize.Height + Font.Height + 4);
		}
	}
}
