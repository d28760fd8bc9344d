/*
 * Start page of the copy-to-iTunes wizard: a picture, a title naming the device, a description and
 * a Start button, plus a loading animation that can cover the button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DORLAVIO.Localization;

using DORLAVIO.Ctrls;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>
    /// 默认首页
    /// </summary>
    [ToolboxItem(true)]
    public class StartControl : GUserControl
    {
        /// <summary>
        /// Name inserted into the title in OnLoad; it may be empty.
        /// </summary>
        string deviceName;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ImgShow = new GImage();
            this.lblDescription = new GLabel();
            this.btnStart = new GButton();
            this.lnkTitle = new GLinkLabel();
            this.imgLoading = new GImage();
            ((System.ComponentModel.ISupportInitialize)(this.ImgShow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // ImgShow
            // 
            this.ImgShow.BackColor = System.Drawing.Color.Transparent;
            this.ImgShow.Dock = System.Windows.Forms.DockStyle.Top;
            this.ImgShow.Location = new System.Drawing.Point(0, 0);
            this.ImgShow.Name = "ImgShow";
            this.ImgShow.Size = new System.Drawing.Size(608, 274);
            this.ImgShow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ImgShow.SkinName = "ImageShow";
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescription.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescription.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.lblDescription.Location = new System.Drawing.Point(20, 329);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(563, 61);
            this.lblDescription.Text = "Auto-detects the difference between files on your iDevice and iTunes, and only co" +
    "pies what\'s missing, including music, videos, podcasts, audiobooks, playlists, p" +
    "hotos, etc.";
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStart.BackgroundSkin = "BlueButton";
            this.btnStart.Font = new System.Drawing.Font("Tahoma", 10.5F, System.Drawing.FontStyle.Bold);
            this.btnStart.Location = new System.Drawing.Point(463, 438);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(120, 31);
            this.btnStart.Text = "Start";
            // 
            // lnkTitle
            // 
            this.lnkTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkTitle.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold);
            this.lnkTitle.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkTitle.LinkColor = System.Drawing.Color.Teal;
            this.lnkTitle.Location = new System.Drawing.Point(23, 296);
            this.lnkTitle.Name = "lnkTitle";
            this.lnkTitle.Size = new System.Drawing.Size(560, 27);
            this.lnkTitle.TabStop = true;
            this.lnkTitle.Text = "Copy Alice to iTunes";
            this.lnkTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lnkTitle.UseCompatibleTextRendering = true;
            // 
            // imgLoading
            // 
            this.imgLoading.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(182)))), ((int)(((byte)(255)))));
            this.imgLoading.Location = new System.Drawing.Point(463, 439);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new System.Drawing.Size(120, 31);
            this.imgLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgLoading.SkinName = "loadingAnimateEx";
            // 
            // StartControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.ImgShow);
            this.GControls.Add(this.lblDescription);
            this.GControls.Add(this.btnStart);
            this.GControls.Add(this.lnkTitle);
            this.GControls.Add(this.imgLoading);
            this.Name = "StartControl";
            this.Size = new System.Drawing.Size(608, 482);
            ((System.ComponentModel.ISupportInitialize)(this.ImgShow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            this.ResumeLayout(false);

        }

        System.ComponentModel.IContainer components = null;
        private GImage ImgShow;
        private GLabel lblDescription;
        private GButton btnStart;
        private GLinkLabel lnkTitle;
        private GImage imgLoading;

        #region

        EventHandlerList events = new EventHandlerList();
        /// <summary>
        /// Handlers are attached directly to the Start button's Click, so the sender they receive
        /// is the button.
        /// </summary>
        public event EventHandler OkClick
        {
            add { btnStart.Click += value; }
            remove { btnStart.Click -= value; }
        }

        /// <summary>
        /// 设置加载进度条的可反
        /// </summary>
        public bool LoadingImgVisible
        {
            // Reads and writes VisibleCore on the animation image rather than Visible.
            get
            {
                return this.imgLoading.VisibleCore;
            }
            set
            {
                this.imgLoading.VisibleCore = value;
            }
        }

        #endregion

        public StartControl(string deviceName)
        {
            InitializeComponent();

            this.deviceName = deviceName;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The title is built on load from a localized format, with the device name wrapped in
            // a colored font tag.
            lnkTitle.Text = string.Format(ML.GetText("INF_CopyYourIDeviceToiTunes", "Copy <font color='#049ff5'>{0}</font> to iTunes"), this.deviceName);
            TunesGo.Global.AdjustPositionAndWidth(this.btnStart, HorizontalAlignment.Right, 12);
            // Runs after the button has been repositioned, so the animation takes the button's
            // final bounds and covers it exactly; the designer places the animation one pixel
            // lower.
            this.imgLoading.SetBounds(this.btnStart.Left, this.btnStart.Top, this.btnStart.Width, this.btnStart.Height);
        }
    }
}
