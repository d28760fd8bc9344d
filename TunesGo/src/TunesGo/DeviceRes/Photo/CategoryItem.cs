using System;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>
    /// One date group of the photo view: a title with the date and count, over a tile list as
    /// tall as its photos need.
    /// </summary>
    public class CategoryItem : GControl
    {
        private readonly GLabel lblTitle = new GLabel();
        private readonly GPhotoView photoView = new GPhotoView();

        public CategoryItem(string key)
        {
            Key = key;
            lblTitle.Font = new Font("Tahoma", 10.5F);
            lblTitle.ForeColor = Color.FromArgb(59, 59, 59);
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Height = 30;
            photoView.Dock = DockStyle.Fill;
            photoView.SelectionMode = SelectionMode.MultiExtended;
            photoView.ThumbSize = new Size(118, 118);
            photoView.IconSpacing = new Size(15, 15);
            photoView.ScrollBars = GScrollBars.None;
            Controls.Add(photoView);
            Controls.Add(lblTitle);
            UpdateCount();
        }

        /// <summary>The group's date key: "yyyy-MM-dd", or "yyyy-MM" for a month.</summary>
        public string Key { get; private set; }

        public GPhotoView PhotoView
        {
            get { return photoView; }
        }

        public void Add(GPhotoItem item)
        {
            photoView.Items.Add(item);
        }

        public void UpdateCount()
        {
            lblTitle.Text = string.Format(ML.GetText("INF_PhotoGroupTitle", "{0}  ({1})"), Key, photoView.Items.Count);
        }

        /// <summary>Makes the group as tall as the rows of tiles its width holds.</summary>
        public void AdjustHeight()
        {
            int tileWidth = photoView.ThumbSize.Width + photoView.IconSpacing.Width;
            int tileHeight = photoView.ThumbSize.Height + photoView.IconSpacing.Height;
            int perRow = Math.Max(1, (Math.Max(Width, tileWidth) - photoView.Padding.Horizontal) / tileWidth);
            int rows = (photoView.Items.Count + perRow - 1) / perRow;
            Height = lblTitle.Height + rows * tileHeight + photoView.IconSpacing.Height;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (photoView != null && photoView.Items.Count > 0)
            {
                AdjustHeight();
            }
        }
    }
}
