namespace TunesGo.DeviceRes.Music
{
    partial class PlaylistFixNode
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.imgIcon = new DORLAVIO.Ctrls.GImage();
            this.lblText = new DORLAVIO.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new System.Drawing.Point(16, 7);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(6, 10);
            this.imgIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgIcon.SkinName = "imgPlaylist2";
            this.imgIcon.TabIndex = 7;
            this.imgIcon.Visible = false;
            // 
            // lblText
            // 
            this.lblText.BackgroundSkin = "";
            this.lblText.ContentLayout = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblText.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lblText.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.lblText.Location = new System.Drawing.Point(5, 14);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(171, 23);
            this.lblText.UseSysBackground = false;
            // 
            // PlaylistFixNode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClickExpand = false;
            this.Enabled = false;
            this.GControls.Add(this.imgIcon);
            this.GControls.Add(this.lblText);
            this.Name = "PlaylistFixNode";
            this.Size = new System.Drawing.Size(200, 38);
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected DORLAVIO.Ctrls.GImage imgIcon;
        private DORLAVIO.Ctrls.GButton lblText;
    }
}
