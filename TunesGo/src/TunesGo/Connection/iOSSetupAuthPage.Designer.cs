namespace TunesGo.Connection
{
    partial class iOSSetupAuthPage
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.gimgTip = new DORLAVIO.Ctrls.GImage();
            this.btnRetry = new DORLAVIO.Ctrls.GButton();
            this.glblTip = new DORLAVIO.Ctrls.GLabel();
            this.pnlbk = new DORLAVIO.Ctrls.GPanel();
            this.labNotice = new DORLAVIO.Ctrls.GLabel();
            this.gImage1 = new DORLAVIO.Ctrls.GImage();
            this.lbSecondInputPsw = new DORLAVIO.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gimgTip)).BeginInit();
            this.pnlbk.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // gimgTip
            // 
            this.gimgTip.Location = new System.Drawing.Point(25, 47);
            this.gimgTip.Name = "gimgTip";
            this.gimgTip.Size = new System.Drawing.Size(341, 318);
            this.gimgTip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.gimgTip.SkinName = "IOSAuthImage";
            // 
            // btnRetry
            // 
            this.btnRetry.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRetry.AutoEllipsis = true;
            this.btnRetry.Location = new System.Drawing.Point(166, 413);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(124, 33);
            this.btnRetry.Spacing = 2;
            this.btnRetry.TabIndex = 72;
            this.btnRetry.Text = "Retry";
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // glblTip
            // 
            this.glblTip.Font = new System.Drawing.Font("Tahoma", 9F);
            this.glblTip.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.glblTip.Location = new System.Drawing.Point(25, 3);
            this.glblTip.Name = "glblTip";
            this.glblTip.Size = new System.Drawing.Size(341, 31);
            this.glblTip.TabIndex = 73;
            this.glblTip.Text = "1. Trust on device for connection";
            this.glblTip.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pnlbk
            // 
            this.pnlbk.BackColor = System.Drawing.Color.Transparent;
            this.pnlbk.GControls.Add(this.gimgTip);
            this.pnlbk.GControls.Add(this.btnRetry);
            this.pnlbk.GControls.Add(this.glblTip);
            this.pnlbk.GControls.Add(this.labNotice);
            this.pnlbk.GControls.Add(this.gImage1);
            this.pnlbk.GControls.Add(this.lbSecondInputPsw);
            this.pnlbk.Location = new System.Drawing.Point(85, 16);
            this.pnlbk.Name = "pnlbk";
            this.pnlbk.Size = new System.Drawing.Size(741, 453);
            // 
            // labNotice
            // 
            this.labNotice.AutoSize = true;
            this.labNotice.Location = new System.Drawing.Point(-3, 422);
            this.labNotice.Name = "labNotice";
            this.labNotice.Size = new System.Drawing.Size(126, 14);
            this.labNotice.TabIndex = 75;
            this.labNotice.Text = "Can‘t see this popup?";
            this.labNotice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(469, 47);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(194, 336);
            this.gImage1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.gImage1.SkinName = "IOSPasscode";
            this.gImage1.TabIndex = 79;
            // 
            // lbSecondInputPsw
            // 
            this.lbSecondInputPsw.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lbSecondInputPsw.Location = new System.Drawing.Point(394, 3);
            this.lbSecondInputPsw.Name = "lbSecondInputPsw";
            this.lbSecondInputPsw.Size = new System.Drawing.Size(345, 31);
            this.lbSecondInputPsw.TabIndex = 80;
            this.lbSecondInputPsw.Text = "2. For iOS 11 and later version, input passcode to finally confirm.";
            this.lbSecondInputPsw.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // iOSSetupAuthPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(0F, 0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.GControls.Add(this.pnlbk);
            this.Name = "iOSSetupAuthPage";
            this.Size = new System.Drawing.Size(913, 485);
            this.SizeChanged += new System.EventHandler(this.iOSSetupAuthPage_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.gimgTip)).EndInit();
            this.pnlbk.ResumeLayout(false);
            this.pnlbk.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DORLAVIO.Ctrls.GImage gimgTip;
        private DORLAVIO.Ctrls.GButton btnRetry;
        private DORLAVIO.Ctrls.GLabel glblTip;
        private DORLAVIO.Ctrls.GPanel pnlbk;
        private DORLAVIO.Ctrls.GLabel labNotice;
        private DORLAVIO.Ctrls.GImage gImage1;
        private DORLAVIO.Ctrls.GLabel lbSecondInputPsw;
    }
}
