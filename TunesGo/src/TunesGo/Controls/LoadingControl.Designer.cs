namespace TunesGo.Controls
{
    partial class LoadingControl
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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.pWait = new DORLAVIO.Ctrls.GPanel();
            this.labLoading = new DORLAVIO.Ctrls.GLabel();
            this.pbProgress = new DORLAVIO.Ctrls.GProgressBar();
            this.imgProgress = new DORLAVIO.Ctrls.GImage();
            this.pWait.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgProgress)).BeginInit();
            this.SuspendLayout();
            // 
            // pWait
            // 
            this.pWait.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pWait.GControls.Add(this.labLoading);
            this.pWait.GControls.Add(this.pbProgress);
            this.pWait.GControls.Add(this.imgProgress);
            this.pWait.Location = new System.Drawing.Point(349, 144);
            this.pWait.Name = "pWait";
            this.pWait.Size = new System.Drawing.Size(206, 222);
            // 
            // labLoading
            // 
            this.labLoading.AutoHeight = true;
            this.labLoading.AutoSize = true;
            this.labLoading.Font = new System.Drawing.Font("Tahoma", 15F);
            this.labLoading.Location = new System.Drawing.Point(3, 156);
            this.labLoading.Name = "labLoading";
            this.labLoading.Size = new System.Drawing.Size(200, 24);
            this.labLoading.Text = "Loading {0}%";
            this.labLoading.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labLoading.Visible = false;
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(28, 4);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Rotation = 270D;
            this.pbProgress.ShowPercent = false;
            this.pbProgress.Size = new System.Drawing.Size(150, 150);
            this.pbProgress.SkinName = "";
            this.pbProgress.TabStop = false;
            // 
            // imgProgress
            // 
            this.imgProgress.Location = new System.Drawing.Point(65, 61);
            this.imgProgress.Name = "imgProgress";
            this.imgProgress.Size = new System.Drawing.Size(76, 76);
            this.imgProgress.Visible = false;
            // 
            // LoadingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.GControls.Add(this.pWait);
            this.Name = "LoadingControl";
            this.Size = new System.Drawing.Size(904, 500);
            this.Load += new System.EventHandler(this.LoadingControl_Load);
            this.LanguageChanged += new System.EventHandler(this.LoadingControl_LanguageChanged);
            this.pWait.ResumeLayout(false);
            this.pWait.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgProgress)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DORLAVIO.Ctrls.GPanel pWait;
        private DORLAVIO.Ctrls.GLabel labLoading;
        private DORLAVIO.Ctrls.GProgressBar pbProgress;
        private DORLAVIO.Ctrls.GImage imgProgress;
    }
}
