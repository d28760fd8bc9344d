/*
 * Shows one device photo or video as a square thumbnail tile in a list, with a selection checkbox,
 * a video badge and a preview button. OnLoad picks the thumbnail edge size from the category's
 * item count, then BuildThumbnail fills the tile. It reads a per-device disk cache first;
 * otherwise it fetches a thumbnail from the device, crops it to a centred square, rotates it to
 * the photo's orientation and writes it to the cache. Editing the label renames the photo; when
 * the save completes, the code switches to the UI thread, drops stale cache files or rolls the
 * edit back, and rebuilds the thumbnail. thumbTask is shared with Dispose, so disposing cancels a
 * fetch that is still waiting.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.IO;

using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
	public class PhotoListItem : GPhotoItem
	{
		private IMobileDevice device;
		private IPhotoAlbum album;
		private IPhoto photo;

		/// <summary>
		/// Non-null only while BuildThumbnail waits on a device fetch; the finally block clears it
		/// and Dispose cancels it.
		/// </summary>
		private IAsyncTask thumbTask;
		private SyncItemCompletedHandler deleteCompleted;

		/// <summary>
		/// True from hover until mouse leave, so selection changes don't hide the checkbox while
		/// the pointer is over the tile.
		/// </summary>
		private bool mouseInItem = false;
        private int categoryItemCount;
        /// <summary>
        /// Edge in pixels of the square thumbnail that is requested and cropped to; it stays zero
        /// until OnLoad sets it.
        /// </summary>
        private int thumbSize;

		private IContainer components;
		private GImage imgVideo;
		private GButton btnPreview;
		private GCheckBox checkBox;
		private GImage imgiCloudSign;

		public event EventHandler PreviewButtonClick;
		public event EventHandler ExportButtonClick;

		public IFavoriteItem FavoriteItem {
			get;
			set;
		}

		public IPhotoAlbum PhotoAlbum {
			get{ return album; }
		}

		public long MediaSize {
			get {
				if (photo == null) {
					return 0;
				}
				return photo.Size;
			}
		}

		public string Title {
			get {
				if (photo == null) {
					return string.Empty;
				}
				return photo.Title;
			}
		}

		public IPhoto Photo {
			get { return photo; }
		}

        public string FilePath
        {
            get {
                if (photo == null)
                {
                    return string.Empty;
                }
                return photo.Path;
            }
        }

		/// <summary>
		/// Needs a non-null photo. A .heic photo is cached under its base name with .JPG, e.g.
		/// IMG_1.HEIC becomes IMG_1.JPG; any other path is passed through unchanged.
		/// </summary>
		public string ThumbnailCacheImagePath {
			get {
				var dir = TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;
                if (Path.GetExtension(photo.Path).ToUpper() == ".HEIC")
                {
                    return TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(dir, this.device.DeviceInfo.SerialNumber,
                                                                                 Path.GetFileNameWithoutExtension(photo.Path) + ".JPG", photo.Id, true);
                }

				return TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(dir, this.device.DeviceInfo.SerialNumber,
				                                                             photo.Path, photo.Id, true);
			}
		}

		public string ImageCachePath {
			get {
				var dir = TGConfig.AppConfig.WorkingDirectory.ImageCachePath;
				return TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(dir, this.device.DeviceInfo.SerialNumber, photo.Path, photo.Id, true);
			}
		}

		/// <summary>
		/// For favourite albums the category comes from the favourite's folder, or Unknown when
		/// FavoriteItem is unset; any other album is read as an IPhotoFolder.
		/// </summary>
		public MediaFolderCategory Category 
		{
			get
			{
				if(album is IFavoriteFolder)
				{
					if(FavoriteItem == null)
						return MediaFolderCategory.Unknown;

					return FavoriteItem.Folder.Category;
				}
				return (album as IPhotoFolder).Category;
			}
		}

		/// <summary>
		/// photo must be non-null, because its Title is passed to the base constructor before any
		/// field is set; the preview button follows the video badge.
		/// </summary>
		public PhotoListItem(IMobileDevice device, IPhotoAlbum album, IPhoto photo, SyncItemCompletedHandler deleteCompleted, 
			                 int categoryItemCount)
			: base(photo.Title)
		{
			InitializeComponent();

			this.device = device; 
			this.album = album;
			this.photo = photo;
			this.deleteCompleted = deleteCompleted;

            imgVideo.Visible = photo.MediaType == MediaType.Video;
			btnPreview.Visible = imgVideo.Visible;
			imgiCloudSign.Visible = photo.StoreMedium == StoreMedium.iCloud;
			this.categoryItemCount = categoryItemCount;
		}

		/// <summary>
		/// Cancelling first lets a fetch blocked in BuildThumbnail's WaitDone return; that path
		/// then sees the cancel and shows no error thumbnail.
		/// </summary>
		protected override void Dispose(bool disposing) {
			try {
				if (thumbTask != null) {
					thumbTask.Cancel();
				}

				if (disposing ) {
					if (components != null) {
						components.Dispose();
					}
				}

				base.Dispose(disposing);
			} catch {
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // Bigger categories get smaller thumbnails, e.g. 5000 items gives 100 px and 9000
            // gives 60 px.
            if (this.categoryItemCount < 4000)
            {
                this.thumbSize = 120;
            }
            else if (this.categoryItemCount < 6000)
            {
                this.thumbSize = 100;
            }
            else if (this.categoryItemCount < 8000)
            {
                this.thumbSize = 80;
            }
            else
            {
                this.thumbSize = 60;
            }

			SetViewStyle();

            if (photo != null)
            {
                this.Load(photo);
            }
		}

		public void Load(IPhoto photo)
		{
			try
			{
				checkBox.Visible = false;
				// Pictures get the Preview tooltip and any other media type gets Play.
				btnPreview.ToolTip = photo.MediaType == MediaType.Picture ? ML.GetText("INF_Preview", "Preview") : ML.GetText("INF_Play", "Play");
				if(photo.MediaType == MediaType.Video)
				{
					imgVideo.BackColor = Color.FromArgb(64,64,64);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("PhotoItem Load Photo {0} Exception: {1}", photo.Title, ex.ToString()));
			}
		}

		#region UI
		private void SetViewStyle()
		{
			// Re-parents the checkbox to the tile and moves it to a DPI-scaled (6,3), replacing
			// the designer's (6,6).
			checkBox.Parent = this;
			checkBox.Visible = false;
			checkBox.Location = new Point(Global.Scale(6), Global.Scale(3));

            this.Text = string.Empty;
		}
		#endregion

		/// <summary>
		/// Runs on the UI thread via OnChangeName. On success the cached thumbnail and image are
		/// stale and get deleted; on failure RejectChanges restores the old title. Both paths
		/// rebuild the thumbnail.
		/// </summary>
		private void SafeChangeName(object sender, SyncItemCompletedEventArgs e)
		{
			if (e.Result == SyncResult.Done) {
				this.DeleteCachedFile();
			} else {
				photo.RejectChanges();
			}

            this.RebuildThumb();
		}

		protected override void OnAfterLabelEdit(LabelEditEventArgs e)
		{
			base.OnAfterLabelEdit(e);

			// Only non-empty labels that differ from the title are handled; new items skip the
			// character check, and CancelEdit keeps the old label.
			if (string.IsNullOrEmpty(e.Label) == false && e.Label != photo.Title) {
				var regex = new Regex(@"[/\\:\*\?""<>\|\$]");

                if (photo.ItemState != DataItemState.New && regex.IsMatch(e.Label))
                {
                    MsgBox.ShowWarn(string.Format(ML.GetText("INF_FileNameIllegal", "The character that you enter is illegal."), "/\\:*?\"<>|"));
                    e.CancelEdit = true;
                    return;
                }		

				// BeginEdit and EndEdit bracket the title change before Save, whose completion
				// goes to OnChangeName.
				photo.BeginEdit();
				photo.Title = e.Label;
				Text = e.Label;
				photo.EndEdit();
				photo.Save(this.OnChangeName, this);
			}
		}

		private void OnChangeName(object sender, SyncItemCompletedEventArgs e)
		{
			// Save's completion can arrive off the UI thread, so handling is marshalled to the
			// control's thread.
			this.SafeInvoke(new SyncItemCompletedHandler(SafeChangeName), sender, e);
		}

		/// <summary>
		/// Each delete failure is only traced, so the image cache is still tried even if the
		/// thumbnail delete fails.
		/// </summary>
		private void DeleteCachedFile()
		{
			// 删除被编辑的缩略图
			var path = ThumbnailCacheImagePath;
			if (File.Exists(path)) {
				try {
					File.Delete(path);
				} catch (Exception ex) {
					Trace.WriteLine("Delete thumbnail error: ", ex.Message);
				}
			}

			// 删除被编辑的相片缓存
			path = ImageCachePath;
			if (File.Exists(path)) {
				try {
					File.Delete(path);
				} catch (Exception ex) {
					Trace.WriteLine("Delete image cache error: ", ex.Message);
				}
			}
		}

		/// <summary>
		/// The checkbox mirrors selection; while hovering it stays shown whatever the state.
		/// </summary>
		protected override void OnSelectedChanged(GCustomListSelectItemEventArgs e)
		{
			base.OnSelectedChanged(e);

			this.checkBox.Checked = this.Selected;

			if (!this.mouseInItem) {
				checkBox.Visible = this.checkBox.Checked;
			}
		}

		protected override void OnLanguageChanged(EventArgs args)
		{
			base.OnLanguageChanged(args);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			var r = GetPortionRect(ItemBoundsPortion.Icon);
			if (!r.IsEmpty) {
				// Pins the video badge to the bottom of the icon area, 1 px above its edge and 1
				// px narrower.
				imgVideo.SetBounds(r.X, r.Bottom - imgVideo.Height - 1, r.Width - 1, imgVideo.Height);
			}
		}

		protected override void BuildThumbnail(Image image)
		{
			if (image != null) {
				// A no-op rotation. Orientation is applied only to items that are not New, and any
				// orientation without a case is left as is.
				image.RotateFlip(RotateFlipType.RotateNoneFlipNone);
                if (photo.ItemState != DataItemState.New)
                {
                    switch (photo.Orientation)
                    {
                        case PhotoOrientation.Clockwise90:
                            image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case PhotoOrientation.Clockwise180:
                            image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case PhotoOrientation.Clockwise270:
                            image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                    }
                }				
			}

			base.BuildThumbnail(image);
		}

		protected override void BuildThumbnail()
		{
            // The cache and device path runs only while no FileName is set and the photo is
            // neither New nor Modified; otherwise only pictures go to the base builder, and videos
            // get nothing.
            if (string.IsNullOrEmpty(this.FileName) && photo != null && photo.ItemState != DataItemState.New && photo.ItemState != DataItemState.Modified)
            {
				var path = ThumbnailCacheImagePath;
				// 尝试使用缓存
				if (string.IsNullOrEmpty(path) == false) {
					var file = new FileInfo(path);
					// A zero-length cache file counts as missing and is fetched again.
					if (file.Exists && file.Length > 0) {
						FileName = path;
						base.BuildThumbnail();
						return;
					}
				}

				// Without a cache path or an owning list, no fetch is made.
				if (string.IsNullOrEmpty(path) || this.Owner == null) {
					return;
				}

				try {
					// 抓取缩略图
					using (var stream = new MemoryStream()) {
                        // The fetch is waited on synchronously, so the calling thread blocks until
                        // it finishes or is cancelled.
                        thumbTask = ZALRELIN.Device.IFileMediaHelper.GetThumbnail(
                            photo, stream,new Size(thumbSize, thumbSize), null, null);
						if (thumbTask.WaitDone() && stream.Length > 0) {
							FileName = path;

							stream.Position = 0;
							// Copies the decoded image into a Bitmap, crops it to a thumbSize
							// square, disposes the uncropped copy, then rotates and shows the
							// result before saving it to the cache.
							using (var image = Image.FromStream(stream, false, false)) {
								var img = new Bitmap(image);
                                var full = img;
                                img = this.GetThumbImg(img, new Size(thumbSize, thumbSize));
                                full.Dispose();
								this.BuildThumbnail(img);
								img.Save(path);
							}
						}
						else if (!this.Disposing && !thumbTask.IsCancelled) {
							this.BuildThumbnailError();
						}
					}
				} catch (Exception ex) {
					// Deleting the cache files keeps a partly written file from being reused on
					// the next build.
					this.DeleteCachedFile();
					Trace.WriteLine("GetThumbnail error:" + ex.Message);
				} finally {
					thumbTask = null;
				}
			}
			else if(this.Photo !=null && this.Photo.MediaType == MediaType.Picture)
			{
				base.BuildThumbnail();
			}
		}

		/// <summary>
		/// Returns a new bitmap of needSize holding the centre crop of img, scaled into it. The
		/// output is 24bpp RGB (GDI+ under Mono draws into no 16bpp bitmap), so the transparent
		/// clear gives black and there is no alpha. The caller owns the result. The img passed in
		/// is not disposed.
		/// </summary>
		public Bitmap GetThumbImg(Bitmap img, Size needSize)
		{
			Rectangle clipRect = CalcClipRect(new Rectangle(0, 0, img.Width, img.Height),
				new Rectangle(0, 0, needSize.Width, needSize.Height));

			using (Bitmap temp = new Bitmap(needSize.Width, needSize.Height, PixelFormat.Format24bppRgb))
			{
				using (Graphics g = Graphics.FromImage(temp))
				{
					g.Clear(Color.Transparent);
					g.InterpolationMode = InterpolationMode.HighQualityBicubic;
					g.SmoothingMode = SmoothingMode.HighQuality;
					g.DrawImage(img, new Rectangle(0, 0, needSize.Width, needSize.Height), clipRect, GraphicsUnit.Pixel);

					Bitmap result = temp.Clone() as Bitmap;
					g.Dispose();
					temp.Dispose();

					return result;
				}
			}
		}

		/// <summary>
		/// Returns the largest centred source rectangle with the destination's aspect ratio. For
		/// example, 4000x3000 into 120x120 (ratio 1) gives (500,0,3000,3000), and 3000x4000 gives
		/// (0,500,3000,3000).
		/// </summary>
		private Rectangle CalcClipRect(Rectangle srcRect, Rectangle destRect)
		{
			Rectangle clipRect = Rectangle.Empty;

			double widthHeightRatio = (double)destRect.Width / destRect.Height;
			if ((double)srcRect.Width / srcRect.Height >= widthHeightRatio)
			{
				int width = (int)(srcRect.Height * widthHeightRatio);
				clipRect = new Rectangle((srcRect.Width - width) / 2, 0, width, srcRect.Height);
			}
			else
			{
				int height = (int)(srcRect.Width / widthHeightRatio);
				clipRect = new Rectangle(0, (srcRect.Height - height) / 2, srcRect.Width, height);
			}
			return clipRect;
		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover(e);

			// Hovering always shows the checkbox; leaving keeps it only if checked.
			this.checkBox.Visible = true;
			this.mouseInItem = true;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			this.checkBox.Visible = this.checkBox.Checked;
			this.mouseInItem = false;
		}

		private void btnPreview_Click(object sender, EventArgs e)
		{
			if (PreviewButtonClick != null) {
				PreviewButtonClick(this, e);
			}
		}

		private void btnExport_Click(object sender, EventArgs e)
		{
			if (ExportButtonClick != null) {
				ExportButtonClick(this, e);
			}
		}

		/// <summary>
		/// The checkbox starts visible only when the item is already checked.
		/// </summary>
		protected override void InitCheckBox(GCheckBox checkBox)
		{
			base.InitCheckBox(checkBox);
			this.checkBox.Visible = Checked;
		}

		/// <summary>
		/// Hands the designer-created checkbox to the base class instead of creating a new one.
		/// </summary>
		protected override GCheckBox InitCheckBox()
		{
			return checkBox;
		}

		#region Component Designer generated code

		/// <summary> 
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
        this.imgVideo = new DORLAVIO.Ctrls.GImage();
        this.btnPreview = new DORLAVIO.Ctrls.GButton();
        this.checkBox = new DORLAVIO.Ctrls.GCheckBox();
        this.imgiCloudSign = new DORLAVIO.Ctrls.GImage();
        ((System.ComponentModel.ISupportInitialize)(this.imgVideo)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.imgiCloudSign)).BeginInit();
        this.SuspendLayout();
        // 
        // imgVideo
        // 
        this.imgVideo.Dock = System.Windows.Forms.DockStyle.Fill;
        this.imgVideo.Location = new System.Drawing.Point(0, 0);
        this.imgVideo.Name = "imgVideo";
        this.imgVideo.Opacity = 0D;
        this.imgVideo.Size = new System.Drawing.Size(160, 160);
        this.imgVideo.SkinName = "ImgVideoSign";
        this.imgVideo.TabIndex = 3;
        this.imgVideo.Visible = false;
        // 
        // btnPreview
        // 
        this.btnPreview.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.btnPreview.BackgroundSkin = "BtnPreviewVideo";
        this.btnPreview.Location = new System.Drawing.Point(53, 53);
        this.btnPreview.Name = "btnPreview";
        this.btnPreview.Size = new System.Drawing.Size(55, 55);
        this.btnPreview.TabIndex = 4;
        this.btnPreview.ToolTip = "Preview";
        this.btnPreview.UseSysBackground = false;
        this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
        // 
        // checkBox
        // 
        this.checkBox.AutoSize = true;
        this.checkBox.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
        this.checkBox.Location = new System.Drawing.Point(6, 6);
        this.checkBox.Name = "checkBox";
        this.checkBox.Size = new System.Drawing.Size(21, 21);
        this.checkBox.Spacing = 0;
        this.checkBox.TabIndex = 5;
        this.checkBox.TabStop = true;
        this.checkBox.Visible = false;
        // 
        // imgiCloudSign
        // 
        this.imgiCloudSign.Dock = System.Windows.Forms.DockStyle.Fill;
        this.imgiCloudSign.Location = new System.Drawing.Point(0, 0);
        this.imgiCloudSign.Name = "imgiCloudSign";
        this.imgiCloudSign.Size = new System.Drawing.Size(160, 160);
        this.imgiCloudSign.SkinName = "ImgCloudSign";
        // 
        // PhotoListItem
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CoverSkin = "ImgNoPhoto";
        this.GControls.Add(this.imgVideo);
        this.GControls.Add(this.btnPreview);
        this.GControls.Add(this.imgiCloudSign);
        this.GControls.Add(this.checkBox);
        this.Name = "PhotoListItem";
        this.Size = new System.Drawing.Size(160, 160);
        ((System.ComponentModel.ISupportInitialize)(this.imgVideo)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.imgiCloudSign)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

		}
		#endregion
	}
}
