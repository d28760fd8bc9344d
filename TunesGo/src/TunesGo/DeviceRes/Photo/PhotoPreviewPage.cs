using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
    public delegate void PreviewPhotoEventHandler(GPhotoItem photoItem);

    /// <summary>
    /// Shows the photos of a page one at a time over the whole photo page, each read from the
    /// device into the image cache; the photo shown can be exported or deleted.
    /// </summary>
    public class PhotoPreviewPage : GScrollableControl
    {
        private readonly List<GPhotoItem> items = new List<GPhotoItem>();
        private int index;
        private PictureBox picture;
        private GLabel lblTitle;
        private GButton btnPrevious;
        private GButton btnNext;
        private GButton btnExport;
        private GButton btnDelete;
        private GButton btnClose;

        public event PreviewPhotoEventHandler OnExportPhoto;
        public event PreviewPhotoEventHandler OnDeletePhoto;

        public PhotoPreviewPage()
        {
            InitializeComponent();
            btnExport.Text = ML.GetText("INF_Export", "Export");
            btnDelete.Text = ML.GetText("INF_Delete", "Delete");
            btnClose.Text = ML.GetText("INF_Close", "Close");
        }

        public void Preview(List<GPhotoItem> photoItems, int index)
        {
            items.Clear();
            items.AddRange(photoItems);
            Visible = true;
            BringToFront();
            ShowPhoto(index);
        }

        /// <summary>Takes a deleted photo out; the next one shows, or the preview closes when none is left.</summary>
        public void RemovePhoto(IPhoto photo)
        {
            int removed = items.FindIndex(item => ((PhotoListItem)item).Photo == photo);
            if (removed < 0)
            {
                return;
            }
            items.RemoveAt(removed);
            if (items.Count == 0)
            {
                Visible = false;
            }
            else if (removed <= index)
            {
                ShowPhoto(Math.Min(removed, items.Count - 1));
            }
        }

        private void ShowPhoto(int newIndex)
        {
            index = newIndex;
            IPhoto photo = ((PhotoListItem)items[index]).Photo;
            lblTitle.Text = string.Format("{0}  ({1}/{2})", photo.Title, index + 1, items.Count);
            btnPrevious.Enabled = index > 0;
            btnNext.Enabled = index < items.Count - 1;
            SetImage(null);
            string cacheDir = TGConfig.AppConfig.WorkingDirectory.ImageCachePath;
            Directory.CreateDirectory(cacheDir);
            string file = Path.Combine(cacheDir, Guid.NewGuid().ToString("N") + Path.GetExtension(photo.Path));
            photo.Read(file, (sender, e) => OnPhotoRead(photo, file, e));
        }

        private void OnPhotoRead(IPhoto photo, string file, SyncCompletedEventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                // A photo read after the user moved on is dropped.
                if (e.Result == SyncResult.Success && items.Count > 0 && ((PhotoListItem)items[index]).Photo == photo)
                {
                    try
                    {
                        using (FileStream stream = File.OpenRead(file))
                        using (Image image = Image.FromStream(stream))
                        {
                            SetImage(new Bitmap(image));
                        }
                    }
                    catch (ArgumentException)
                    {
                        lblTitle.Text = photo.Title;
                    }
                }
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }));
        }

        private void SetImage(Image image)
        {
            Image old = picture.Image;
            picture.Image = image;
            if (old != null)
            {
                old.Dispose();
            }
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            if (index > 0)
            {
                ShowPhoto(index - 1);
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (index < items.Count - 1)
            {
                ShowPhoto(index + 1);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            OnExportPhoto?.Invoke(items[index]);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            OnDeletePhoto?.Invoke(items[index]);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Visible = false;
            SetImage(null);
        }

        private void InitializeComponent()
        {
            this.picture = new System.Windows.Forms.PictureBox();
            this.lblTitle = new DORLAVIO.Ctrls.GLabel();
            this.btnPrevious = new DORLAVIO.Ctrls.GButton();
            this.btnNext = new DORLAVIO.Ctrls.GButton();
            this.btnExport = new DORLAVIO.Ctrls.GButton();
            this.btnDelete = new DORLAVIO.Ctrls.GButton();
            this.btnClose = new DORLAVIO.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(762, 36);
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picture
            // 
            this.picture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.picture.Location = new System.Drawing.Point(20, 40);
            this.picture.Name = "picture";
            this.picture.Size = new System.Drawing.Size(722, 530);
            this.picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // buttons
            // 
            this.btnPrevious.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnPrevious.Location = new System.Drawing.Point(221, 580);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new System.Drawing.Size(60, 28);
            this.btnPrevious.Text = "<";
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnNext.Location = new System.Drawing.Point(291, 580);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(60, 28);
            this.btnNext.Text = ">";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            this.btnExport.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnExport.Location = new System.Drawing.Point(361, 580);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(60, 28);
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            this.btnDelete.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnDelete.Location = new System.Drawing.Point(431, 580);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(60, 28);
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnClose.Location = new System.Drawing.Point(501, 580);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(60, 28);
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // PhotoPreviewPage
            // 
            this.BackColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.Controls.Add(this.picture);
            this.GControls.Add(this.lblTitle);
            this.GControls.Add(this.btnPrevious);
            this.GControls.Add(this.btnNext);
            this.GControls.Add(this.btnExport);
            this.GControls.Add(this.btnDelete);
            this.GControls.Add(this.btnClose);
            this.Name = "PhotoPreviewPage";
            this.Size = new System.Drawing.Size(762, 620);
            ((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
