namespace TunesGo.Controls
{
    partial class TransferProgressControl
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
            this.pbProgress = new DORLAVIO.Ctrls.GProgressBar();
            this.pnlBK = new DORLAVIO.Ctrls.GPanel();
            this.btnCancel = new DORLAVIO.Ctrls.GButton();
            this.lblProgressInfo = new DORLAVIO.Ctrls.GLabel();
            this.btnOpen = new DORLAVIO.Ctrls.GButton();
            this.btnOk = new DORLAVIO.Ctrls.GButton();
            this.pnlBK.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(38, 75);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.ShowPercent = false;
            this.pbProgress.Size = new System.Drawing.Size(450, 5);
            this.pbProgress.TabIndex = 1;
            this.pbProgress.TabStop = false;
            // 
            // pnlBK
            // 
            this.pnlBK.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlBK.BackgroundSkin = "pnlTransferprogressBK";
            this.pnlBK.GControls.Add(this.pbProgress);
            this.pnlBK.GControls.Add(this.btnCancel);
            this.pnlBK.GControls.Add(this.lblProgressInfo);
            this.pnlBK.GControls.Add(this.btnOpen);
            this.pnlBK.GControls.Add(this.btnOk);
            this.pnlBK.Location = new System.Drawing.Point(228, 221);
            this.pnlBK.Name = "pnlBK";
            this.pnlBK.Size = new System.Drawing.Size(526, 135);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.Location = new System.Drawing.Point(408, 92);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(82, 31);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblProgressInfo
            // 
            this.lblProgressInfo.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblProgressInfo.Location = new System.Drawing.Point(38, 6);
            this.lblProgressInfo.Margin = new System.Windows.Forms.Padding(0);
            this.lblProgressInfo.Name = "lblProgressInfo";
            this.lblProgressInfo.Size = new System.Drawing.Size(449, 60);
            this.lblProgressInfo.TabIndex = 2;
            this.lblProgressInfo.Text = "lblInfo";
            this.lblProgressInfo.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnOpen
            // 
            this.btnOpen.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOpen.BackgroundSkin = "BlueButton";
            this.btnOpen.Location = new System.Drawing.Point(302, 92);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(100, 31);
            this.btnOpen.TabIndex = 3;
            this.btnOpen.Text = "Open Folder";
            this.btnOpen.Visible = false;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOk.Location = new System.Drawing.Point(408, 92);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(82, 31);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "Cancel";
            this.btnOk.Visible = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // TransferProgressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.pnlBK);
            this.Name = "TransferProgressControl";
            this.Size = new System.Drawing.Size(982, 577);
            this.SizeChanged += new System.EventHandler(this.TransferProgressControl_SizeChanged);
            this.pnlBK.ResumeLayout(false);
            this.pnlBK.PerformLayout();
            this.ResumeLayout(false);
        }

        private DORLAVIO.Ctrls.GLabel lblProgressInfo;
        private DORLAVIO.Ctrls.GProgressBar pbProgress;
        private DORLAVIO.Ctrls.GPanel pnlBK;
        private DORLAVIO.Ctrls.GButton btnCancel;
        private DORLAVIO.Ctrls.GButton btnOpen;
        private DORLAVIO.Ctrls.GButton btnOk;
    }
}
