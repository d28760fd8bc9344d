namespace TunesGo.DeviceRes
{
    partial class MediaPage
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlTop = new DORLAVIO.Ctrls.GPanel();
            this.btnAdd = new DORLAVIO.Ctrls.GButton();
            this.btnExport = new DORLAVIO.Ctrls.GButton();
            this.btnDelete = new DORLAVIO.Ctrls.GButton();
            this.btnRefresh = new DORLAVIO.Ctrls.GButton();
            this.btnIconView = new DORLAVIO.Ctrls.GButton();
            this.btnDetailsView = new DORLAVIO.Ctrls.GButton();
            this.searchBar = new TunesGo.Controls.SearchControl();
            this.pvMedia = new DORLAVIO.Ctrls.GPhotoView();
            this.cbSelectAll = new DORLAVIO.Ctrls.GCheckBox();
            this.emptyControl = new TunesGo.Controls.EmptyControl();
            this.mnuAdd = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuExport = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.pnlStatus = new DORLAVIO.Ctrls.GPanel();
            this.lblStatus = new DORLAVIO.Ctrls.GLabel();
            this.loadprogress = new DORLAVIO.Ctrls.GProgressBar();
            this.imgiPodLoading = new DORLAVIO.Ctrls.GImage();
            this.pnlTop.SuspendLayout();
            this.pnlStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgiPodLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.AllowDrop = true;
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.GControls.Add(this.btnAdd);
            this.pnlTop.GControls.Add(this.btnExport);
            this.pnlTop.GControls.Add(this.btnDelete);
            this.pnlTop.GControls.Add(this.btnRefresh);
            this.pnlTop.GControls.Add(this.btnIconView);
            this.pnlTop.GControls.Add(this.btnDetailsView);
            this.pnlTop.GControls.Add(this.searchBar);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(762, 45);
            this.pnlTop.TabIndex = 2;
            this.pnlTop.DragEnter += new System.Windows.Forms.DragEventHandler(this.pnlTop_DragEnter);
            // 
            // btnAdd
            // 
            this.btnAdd.AutoSize = true;
            this.btnAdd.BackgroundSkin = "ToolBtnFrom";
            this.btnAdd.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnAdd.GlyphSkin = "btnAddIcon";
            this.btnAdd.Location = new System.Drawing.Point(0, 10);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(38, 21);
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnExport
            // 
            this.btnExport.AutoSize = true;
            this.btnExport.BackgroundSkin = "ToolBtnFrom";
            this.btnExport.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnExport.GlyphSkin = "BtnExportIcon";
            this.btnExport.Location = new System.Drawing.Point(87, 10);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(38, 21);
            this.btnExport.TabIndex = 1;
            this.btnExport.Text = "Exp";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.AutoSize = true;
            this.btnDelete.BackgroundSkin = "ToolBtnFrom";
            this.btnDelete.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnDelete.GlyphSkin = "BtnDeleteIcon";
            this.btnDelete.Location = new System.Drawing.Point(174, 10);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(33, 21);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "Del";
            // 
            // btnRefresh
            // 
            this.btnRefresh.AutoSize = true;
            this.btnRefresh.BackgroundSkin = "ToolBtnFrom";
            this.btnRefresh.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnRefresh.GlyphSkin = "btnRefreshIcon";
            this.btnRefresh.Location = new System.Drawing.Point(261, 10);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(34, 21);
            this.btnRefresh.TabIndex = 3;
            this.btnRefresh.Text = "Ref";
            // 
            // btnIconView
            // 
            this.btnIconView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnIconView.AutoCheck = true;
            this.btnIconView.BackgroundSkin = "BtnVideIcon";
            this.btnIconView.Checked = true;
            this.btnIconView.GroupIndex = 1;
            this.btnIconView.Location = new System.Drawing.Point(683, 11);
            this.btnIconView.Name = "btnIconView";
            this.btnIconView.Size = new System.Drawing.Size(34, 23);
            this.btnIconView.TabIndex = 13;
            this.btnIconView.TabStop = false;
            this.btnIconView.Click += new System.EventHandler(this.btnIconView_Click);
            // 
            // btnDetailsView
            // 
            this.btnDetailsView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDetailsView.AutoCheck = true;
            this.btnDetailsView.BackgroundSkin = "BtnViewDetail";
            this.btnDetailsView.GroupIndex = 1;
            this.btnDetailsView.Location = new System.Drawing.Point(717, 11);
            this.btnDetailsView.Name = "btnDetailsView";
            this.btnDetailsView.Size = new System.Drawing.Size(34, 23);
            this.btnDetailsView.TabIndex = 14;
            this.btnDetailsView.TabStop = false;
            this.btnDetailsView.Click += new System.EventHandler(this.btnDetailsView_Click);
            // 
            // searchBar
            //
            this.searchBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.searchBar.BackgroundSkin = "PnlSearchNormal";
            this.searchBar.Device = null;
            this.searchBar.Font = new System.Drawing.Font("Tahoma", 9F);
            this.searchBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.searchBar.Location = new System.Drawing.Point(545, 8);
            this.searchBar.Name = "searchBar";
            this.searchBar.PlaceHolderText = "Search";
            this.searchBar.Size = new System.Drawing.Size(135, 29);
            this.searchBar.SyncVersion = 0;
            this.searchBar.TabStop = true;
            // 
            // pvMedia
            // 
            this.pvMedia.AllowDrop = true;
            this.pvMedia.AlwaysShowCover = true;
            this.pvMedia.BorderSelect = true;
            this.pvMedia.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pvMedia.CheckBoxes = true;
            this.pvMedia.CheckBoxSelectMode = true;
            this.pvMedia.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pvMedia.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.pvMedia.FrameSelectionBorderColor = System.Drawing.Color.FromArgb(16, 189, 255);
            this.pvMedia.FrameSelectionFillColor = System.Drawing.Color.FromArgb(60, 184, 235, 255);
            this.pvMedia.HeaderHeight = 30;
            this.pvMedia.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.pvMedia.HighlightBackColor = System.Drawing.Color.FromArgb(232, 250, 216);
            this.pvMedia.HighlightForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.pvMedia.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.pvMedia.HotlightForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.pvMedia.Location = new System.Drawing.Point(0, 45);
            this.pvMedia.Name = "pvMedia";
            this.pvMedia.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.pvMedia.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.pvMedia.Size = new System.Drawing.Size(762, 542);
            this.pvMedia.SizeMode = DORLAVIO.Ctrls.GPhotoSizeMode.AutoFill;
            this.pvMedia.TabStop = true;
            this.pvMedia.ThumbnailSize = DORLAVIO.Forms.ThumbnailSize.Large;
            this.pvMedia.View = System.Windows.Forms.View.Details;
            this.pvMedia.SelectedIndexChanged += new System.EventHandler(this.pvMedia_SelectedIndexChanged);
            this.pvMedia.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.pvMedia_PreviewKeyDown);
            // 
            // cbSelectAll
            // 
            this.cbSelectAll.AutoSize = true;
            this.cbSelectAll.Location = new System.Drawing.Point(5, 50);
            this.cbSelectAll.Name = "cbSelectAll";
            this.cbSelectAll.Size = new System.Drawing.Size(13, 13);
            this.cbSelectAll.TabIndex = 5;
            this.cbSelectAll.TabStop = true;
            // 
            // emptyControl
            // 
            this.emptyControl.BackColor = System.Drawing.Color.Transparent;
            this.emptyControl.Description = "SD card is unavaliable.please install SD card firstly.";
            this.emptyControl.Device = null;
            this.emptyControl.Font = new System.Drawing.Font("Tahoma", 9F);
            this.emptyControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.emptyControl.IconSkin = "MusicEmpty";
            this.emptyControl.Location = new System.Drawing.Point(131, 161);
            this.emptyControl.Name = "emptyControl";
            this.emptyControl.Size = new System.Drawing.Size(500, 300);
            this.emptyControl.SyncVersion = 0;
            this.emptyControl.TabStop = true;
            this.emptyControl.Title = "No Item Found";
            this.emptyControl.Visible = false;
            this.emptyControl.Click += new System.EventHandler(this.emptyControl_Click);
            // 
            // mnuAdd
            // 
            this.mnuAdd.Name = "mnuAdd";
            this.mnuAdd.Size = new System.Drawing.Size(61, 4);
            // 
            // mnuExport
            // 
            this.mnuExport.Name = "contextMenuStrip1";
            this.mnuExport.Size = new System.Drawing.Size(61, 4);
            // 
            // pnlStatus
            // 
            this.pnlStatus.AllowDrop = true;
            this.pnlStatus.BackgroundSkin = "pnlStatusBk";
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlStatus.GControls.Add(this.lblStatus);
            this.pnlStatus.GControls.Add(this.loadprogress);
            this.pnlStatus.Location = new System.Drawing.Point(0, 587);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(762, 36);
            this.pnlStatus.TabIndex = 6;
            this.pnlStatus.DragDrop += new System.Windows.Forms.DragEventHandler(this.pnlTop_DragEnter);
            // 
            // lblStatus
            // 
            this.lblStatus.AllowDrop = true;
            this.lblStatus.AutoSize = true;
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStatus.Location = new System.Drawing.Point(0, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(762, 36);
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblStatus.DragEnter += new System.Windows.Forms.DragEventHandler(this.pnlTop_DragEnter);
            // 
            // loadprogress
            // 
            this.loadprogress.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.loadprogress.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loadprogress.Location = new System.Drawing.Point(0, 0);
            this.loadprogress.Name = "loadprogress";
            this.loadprogress.Size = new System.Drawing.Size(762, 35);
            this.loadprogress.SkinName = "LoadingProgressBar";
            this.loadprogress.TabStop = false;
            this.loadprogress.Visible = false;
            // 
            // imgiPodLoading
            // 
            this.imgiPodLoading.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.imgiPodLoading.Location = new System.Drawing.Point(659, 495);
            this.imgiPodLoading.Name = "imgiPodLoading";
            this.imgiPodLoading.Size = new System.Drawing.Size(100, 50);
            this.imgiPodLoading.SkinName = "imgLoadingBackupRestoreItem";
            // 
            // MediaPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.GControls.Add(this.pnlTop);
            this.GControls.Add(this.pvMedia);
            this.GControls.Add(this.imgiPodLoading);
            this.GControls.Add(this.cbSelectAll);
            this.GControls.Add(this.emptyControl);
            this.GControls.Add(this.pnlStatus);
            this.Name = "MediaPage";
            this.Size = new System.Drawing.Size(762, 623);
            this.Load += new System.EventHandler(this.MediaPage_Load);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlStatus.ResumeLayout(false);
            this.pnlStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgiPodLoading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected DORLAVIO.Ctrls.GPanel pnlTop;
        protected DORLAVIO.Ctrls.GPhotoView pvMedia;
        protected DORLAVIO.Ctrls.GButton btnAdd;
        protected DORLAVIO.Ctrls.GButton btnExport;
        protected DORLAVIO.Ctrls.GButton btnDelete;
        protected DORLAVIO.Ctrls.GButton btnRefresh;
        protected DORLAVIO.Ctrls.GButton btnIconView;
        protected DORLAVIO.Ctrls.GButton btnDetailsView;
        protected TunesGo.Controls.SearchControl searchBar;
        protected DORLAVIO.Ctrls.GCheckBox cbSelectAll;
        protected TunesGo.Controls.EmptyControl emptyControl;
        protected System.Windows.Forms.ContextMenuStrip mnuAdd;
        protected System.Windows.Forms.ContextMenuStrip mnuExport;
        protected DORLAVIO.Ctrls.GPanel pnlStatus;
        protected DORLAVIO.Ctrls.GLabel lblStatus;
        protected DORLAVIO.Ctrls.GProgressBar loadprogress;
        private DORLAVIO.Ctrls.GImage imgiPodLoading;
        protected IResNode resNode;
        protected ZALRELIN.Device.IAsyncTask task;

        protected ResMainPage owner;

        protected TunesGo.Controls.LoadingControl loadingMask;

        protected TunesGo.Controls.TransferProgressControl transferingMask;
    }
}
