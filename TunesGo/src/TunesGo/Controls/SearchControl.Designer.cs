namespace TunesGo.Controls
{
    partial class SearchControl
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
            this.pnlArrow = new DORLAVIO.Ctrls.GPanel();
            this.btnSearchUp = new DORLAVIO.Ctrls.GButton();
            this.btnSearchDown = new DORLAVIO.Ctrls.GButton();
            this.pnlSearchControl = new DORLAVIO.Ctrls.GPanel();
            this.ImgCancelSearch = new DORLAVIO.Ctrls.GImage();
            this.ImgSearchIcon = new DORLAVIO.Ctrls.GImage();
            this.txtSearch = new DORLAVIO.Ctrls.GEdit();
            this.pnlArrow.SuspendLayout();
            this.pnlSearchControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgCancelSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImgSearchIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlArrow
            // 
            this.pnlArrow.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlArrow.GControls.Add(this.btnSearchUp);
            this.pnlArrow.GControls.Add(this.btnSearchDown);
            this.pnlArrow.Location = new System.Drawing.Point(166, 0);
            this.pnlArrow.Name = "pnlArrow";
            this.pnlArrow.Size = new System.Drawing.Size(14, 29);
            this.pnlArrow.TabIndex = 1;
            this.pnlArrow.Visible = false;
            // 
            // btnSearchUp
            // 
            this.btnSearchUp.BackgroundSkin = "";
            this.btnSearchUp.GlyphSkin = "btnSearchUp";
            this.btnSearchUp.Location = new System.Drawing.Point(1, 7);
            this.btnSearchUp.Name = "btnSearchUp";
            this.btnSearchUp.Size = new System.Drawing.Size(12, 8);
            this.btnSearchUp.TabIndex = 5;
            this.btnSearchUp.UseSysBackground = false;
            this.btnSearchUp.Click += new System.EventHandler(this.btnSearchUp_Click);
            // 
            // btnSearchDown
            // 
            this.btnSearchDown.BackgroundSkin = "";
            this.btnSearchDown.GlyphSkin = "btnSearchDown";
            this.btnSearchDown.Location = new System.Drawing.Point(1, 16);
            this.btnSearchDown.Name = "btnSearchDown";
            this.btnSearchDown.Size = new System.Drawing.Size(12, 8);
            this.btnSearchDown.UseSysBackground = false;
            this.btnSearchDown.Click += new System.EventHandler(this.btnSearchDown_Click);
            // 
            //
            // pnlSearchControl
            // 
            this.pnlSearchControl.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlSearchControl.GControls.Add(this.ImgCancelSearch);
            this.pnlSearchControl.GControls.Add(this.ImgSearchIcon);
            this.pnlSearchControl.Location = new System.Drawing.Point(180, 0);
            this.pnlSearchControl.Name = "pnlSearchControl";
            this.pnlSearchControl.Size = new System.Drawing.Size(21, 29);
            // 
            // ImgCancelSearch
            // 
            this.ImgCancelSearch.Dock = System.Windows.Forms.DockStyle.Right;
            this.ImgCancelSearch.DockWithMargin = true;
            this.ImgCancelSearch.Location = new System.Drawing.Point(0, 7);
            this.ImgCancelSearch.Margin = new System.Windows.Forms.Padding(3, 7, 5, 6);
            this.ImgCancelSearch.Name = "ImgCancelSearch";
            this.ImgCancelSearch.Size = new System.Drawing.Size(16, 16);
            this.ImgCancelSearch.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ImgCancelSearch.SkinName = "ImgCancelSearch";
            this.ImgCancelSearch.TabIndex = 1;
            this.ImgCancelSearch.Visible = false;
            this.ImgCancelSearch.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ImgCancelSearch_MouseClick);
            // 
            // ImgSearchIcon
            // 
            this.ImgSearchIcon.Dock = System.Windows.Forms.DockStyle.Right;
            this.ImgSearchIcon.DockWithMargin = true;
            this.ImgSearchIcon.Location = new System.Drawing.Point(-23, 7);
            this.ImgSearchIcon.Margin = new System.Windows.Forms.Padding(0, 7, 5, 7);
            this.ImgSearchIcon.Name = "ImgSearchIcon";
            this.ImgSearchIcon.Size = new System.Drawing.Size(15, 15);
            this.ImgSearchIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ImgSearchIcon.SkinName = "ImgSearchIcon";
            this.ImgSearchIcon.TabIndex = 2;
            // 
            // txtSearch
            // 
            this.txtSearch.BackColor = System.Drawing.Color.White;
            this.txtSearch.BorderColor = System.Drawing.Color.Transparent;
            this.txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSearch.DockWithMargin = true;
            this.txtSearch.Font = new System.Drawing.Font("Tahoma", 9F);
            this.txtSearch.Location = new System.Drawing.Point(3, 3);
            this.txtSearch.MinimumSize = new System.Drawing.Size(0, 23);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Padding = new System.Windows.Forms.Padding(4, 3, 0, 0);
            this.txtSearch.PlaceHolderText = "Search";
            this.txtSearch.ShowBorder = false;
            this.txtSearch.Size = new System.Drawing.Size(160, 23);
            this.txtSearch.SkinName = "";
            this.txtSearch.TabStop = true;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            this.txtSearch.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtSearch_MouseClick);
            this.txtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearch_KeyDown);
            // 
            // SearchControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F); 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundSkin = "PnlSearchNormal";
            this.GControls.Add(this.txtSearch);
            this.GControls.Add(this.pnlSearchControl);
            this.GControls.Add(this.pnlArrow);
            this.Name = "SearchControl";
            this.Size = new System.Drawing.Size(201, 29);
            this.pnlArrow.ResumeLayout(false);
            this.pnlSearchControl.ResumeLayout(false);
            this.pnlSearchControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgCancelSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImgSearchIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DORLAVIO.Ctrls.GEdit txtSearch;
        private DORLAVIO.Ctrls.GPanel pnlArrow;
        private DORLAVIO.Ctrls.GPanel pnlSearchControl;
        private DORLAVIO.Ctrls.GImage ImgCancelSearch;
        private DORLAVIO.Ctrls.GImage ImgSearchIcon;
        private DORLAVIO.Ctrls.GButton btnSearchUp;
        private DORLAVIO.Ctrls.GButton btnSearchDown;
    }
}
