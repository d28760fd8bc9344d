namespace TunesGo.DeviceRes.GifMaker {
    partial class PhotoItem {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.imgInsertline = new DORLAVIO.Ctrls.GImage();
            this.btnRemove = new DORLAVIO.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.imgInsertline)).BeginInit();
            this.SuspendLayout();
            // 
            // imgInsertline
            // 
            this.imgInsertline.BackColor = System.Drawing.Color.Transparent;
            this.imgInsertline.Dock = System.Windows.Forms.DockStyle.Left;
            this.imgInsertline.Location = new System.Drawing.Point(0, 0);
            this.imgInsertline.Name = "imgInsertline";
            this.imgInsertline.Size = new System.Drawing.Size(2, 71);
            this.imgInsertline.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgInsertline.SkinName = "GIFInsertChar";
            this.imgInsertline.Visible = false;
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.BackgroundSkin = "GifRemovePhotoButton";
            this.btnRemove.Location = new System.Drawing.Point(53, 2);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(16, 16);
            this.btnRemove.Visible = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // PhotoItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.GControls.Add(this.imgInsertline);
            this.GControls.Add(this.btnRemove);
            this.Name = "PhotoItem";
            this.Size = new System.Drawing.Size(71, 71);
            this.SelectedChanged += new DORLAVIO.Ctrls.GCustomListSelectItemHandler(this.PhotoItem_SelectedChanged);
            ((System.ComponentModel.ISupportInitialize)(this.imgInsertline)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DORLAVIO.Ctrls.GImage imgInsertline;
        private DORLAVIO.Ctrls.GButton btnRemove;
    }
}
