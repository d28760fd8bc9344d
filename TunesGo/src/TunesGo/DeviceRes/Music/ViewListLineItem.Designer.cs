namespace TunesGo.DeviceRes.Music
{
    partial class ViewListLineItem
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
            this.imgSpiteLine = new DORLAVIO.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgSpiteLine)).BeginInit();
            this.SuspendLayout();
            // 
            // imgSpiteLine
            // 
            this.imgSpiteLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.imgSpiteLine.Location = new System.Drawing.Point(0, 16);
            this.imgSpiteLine.Name = "imgSpiteLine";
            this.imgSpiteLine.Size = new System.Drawing.Size(827, 2);
            this.imgSpiteLine.SkinName = "imgSpliteLine";
            this.imgSpiteLine.TabIndex = 19;
            // 
            // ViewListLineItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.GControls.Add(this.imgSpiteLine);
            this.Name = "iTunesResourcesListLineItem";
            this.Selectable = false;
            this.Size = new System.Drawing.Size(827, 34);
            ((System.ComponentModel.ISupportInitialize)(this.imgSpiteLine)).EndInit();
            this.ResumeLayout(false);
        }

        private DORLAVIO.Ctrls.GImage imgSpiteLine;
    }
}
