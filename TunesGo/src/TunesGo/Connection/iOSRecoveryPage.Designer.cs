namespace TunesGo.Connection
{
    partial class iOSRecoveryPage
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
            this.recoveryPages = new DORLAVIO.Ctrls.GWizardControl();
            this.manualPage = new DORLAVIO.Ctrls.GWizardPage();
            this.lbManufatureSetp1 = new DORLAVIO.Ctrls.GLabel();
            this.gImage1 = new DORLAVIO.Ctrls.GImage();
            this.lbManufatureSetp2 = new DORLAVIO.Ctrls.GLabel();
            this.lbRecoveryModeOr = new DORLAVIO.Ctrls.GLabel();
            this.autoPage = new DORLAVIO.Ctrls.GWizardPage();
            this.lbRecoveryStatusTitle = new DORLAVIO.Ctrls.GLabel();
            this.lbRecoveryDescription = new DORLAVIO.Ctrls.GLabel();
            this.ImgRecovery = new DORLAVIO.Ctrls.GImage();
            this.btnRepair = new DORLAVIO.Ctrls.GButton();
            this.lblJumpManualPage = new DORLAVIO.Ctrls.GLinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.recoveryPages)).BeginInit();
            this.recoveryPages.SuspendLayout();
            this.manualPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.autoPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgRecovery)).BeginInit();
            this.SuspendLayout();
            // 
            // recoveryPages
            // 
            this.recoveryPages.ActivePage = this.autoPage;
            this.recoveryPages.Location = new System.Drawing.Point(0, 0);
            this.recoveryPages.Name = "recoveryPages";
            this.recoveryPages.Pages.Add(this.autoPage);
            this.recoveryPages.Pages.Add(this.manualPage);
            this.recoveryPages.Size = new System.Drawing.Size(913, 485);
            this.recoveryPages.TabStop = true;
            this.recoveryPages.PageChanged += new System.EventHandler(this.recoveryPages_PageChanged);
            // 
            // manualPage
            // 
            this.manualPage.BackColor = System.Drawing.Color.White;
            this.manualPage.GControls.Add(this.lbManufatureSetp1);
            this.manualPage.GControls.Add(this.gImage1);
            this.manualPage.GControls.Add(this.lbManufatureSetp2);
            this.manualPage.GControls.Add(this.lbRecoveryModeOr);
            this.manualPage.Location = new System.Drawing.Point(0, 0);
            this.manualPage.Name = "manualPage";
            this.manualPage.Size = new System.Drawing.Size(913, 485);
            this.manualPage.TabStop = false;
            // 
            // lbManufatureSetp1
            // 
            this.lbManufatureSetp1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lbManufatureSetp1.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lbManufatureSetp1.Location = new System.Drawing.Point(181, 51);
            this.lbManufatureSetp1.Name = "lbManufatureSetp1";
            this.lbManufatureSetp1.Size = new System.Drawing.Size(241, 53);
            this.lbManufatureSetp1.Text = "1.Long time while holding down the home key and the power key forced to restart";
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(156, 126);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(600, 300);
            this.gImage1.SkinName = "ImgRecoveryStep1";
            this.gImage1.TabIndex = 2;
            // 
            // lbManufatureSetp2
            // 
            this.lbManufatureSetp2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lbManufatureSetp2.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lbManufatureSetp2.Location = new System.Drawing.Point(492, 51);
            this.lbManufatureSetp2.Name = "lbManufatureSetp2";
            this.lbManufatureSetp2.Size = new System.Drawing.Size(241, 47);
            this.lbManufatureSetp2.TabIndex = 3;
            this.lbManufatureSetp2.Text = "2.Equipment restart the equipment to normal equipment";
            // 
            // lbRecoveryModeOr
            // 
            this.lbRecoveryModeOr.AutoSize = true;
            this.lbRecoveryModeOr.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lbRecoveryModeOr.Location = new System.Drawing.Point(446, 59);
            this.lbRecoveryModeOr.Name = "lbRecoveryModeOr";
            this.lbRecoveryModeOr.Size = new System.Drawing.Size(23, 17);
            this.lbRecoveryModeOr.Text = "Or";
            // 
            // autoPage
            // 
            this.autoPage.BackColor = System.Drawing.Color.White;
            this.autoPage.GControls.Add(this.lbRecoveryStatusTitle);
            this.autoPage.GControls.Add(this.lbRecoveryDescription);
            this.autoPage.GControls.Add(this.ImgRecovery);
            this.autoPage.GControls.Add(this.btnRepair);
            this.autoPage.GControls.Add(this.lblJumpManualPage);
            this.autoPage.Location = new System.Drawing.Point(0, 0);
            this.autoPage.Name = "autoPage";
            this.autoPage.Size = new System.Drawing.Size(913, 485);
            this.autoPage.TabStop = false;
            // 
            // lbRecoveryStatusTitle
            // 
            this.lbRecoveryStatusTitle.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lbRecoveryStatusTitle.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lbRecoveryStatusTitle.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.lbRecoveryStatusTitle.Location = new System.Drawing.Point(371, 92);
            this.lbRecoveryStatusTitle.Name = "lbRecoveryStatusTitle";
            this.lbRecoveryStatusTitle.Size = new System.Drawing.Size(393, 23);
            this.lbRecoveryStatusTitle.Text = "Connection failed.Recovery Mode detected.";
            this.lbRecoveryStatusTitle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lbRecoveryDescription
            // 
            this.lbRecoveryDescription.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lbRecoveryDescription.AutoSize = true;
            this.lbRecoveryDescription.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbRecoveryDescription.Location = new System.Drawing.Point(371, 131);
            this.lbRecoveryDescription.Name = "lbRecoveryDescription";
            this.lbRecoveryDescription.Size = new System.Drawing.Size(205, 15);
            this.lbRecoveryDescription.Text = "One-click to exit thre Recovery Mode.";
            // 
            // ImgRecovery
            // 
            this.ImgRecovery.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ImgRecovery.Location = new System.Drawing.Point(148, 37);
            this.ImgRecovery.Name = "ImgRecovery";
            this.ImgRecovery.Size = new System.Drawing.Size(190, 384);
            this.ImgRecovery.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.ImgRecovery.SkinName = "imgIOSDisConnected";
            // 
            // btnRepair
            // 
            this.btnRepair.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRepair.Location = new System.Drawing.Point(661, 390);
            this.btnRepair.Name = "btnRepair";
            this.btnRepair.Size = new System.Drawing.Size(103, 31);
            this.btnRepair.Text = "Repair";
            this.btnRepair.Click += new System.EventHandler(this.btnRepaire_Click);
            // 
            // lblJumpManualPage
            // 
            this.lblJumpManualPage.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblJumpManualPage.AutoSize = true;
            this.lblJumpManualPage.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblJumpManualPage.Location = new System.Drawing.Point(371, 176);
            this.lblJumpManualPage.Name = "lblJumpManualPage";
            this.lblJumpManualPage.Size = new System.Drawing.Size(345, 17);
            this.lblJumpManualPage.TabStop = true;
            this.lblJumpManualPage.Text = "Cannot exit thre Recovery Mode?Please do it manually.";
            this.lblJumpManualPage.LinkClicked += new DORLAVIO.Ctrls.GLinkLabelLinkClickedEventHandler(this.llbJumpManufaturePage_LinkClicked);
            // 
            // iOSRecoveryPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.recoveryPages);
            this.Name = "iOSRecoveryPage";
            this.Size = new System.Drawing.Size(913, 485);
            ((System.ComponentModel.ISupportInitialize)(this.recoveryPages)).EndInit();
            this.recoveryPages.ResumeLayout(false);
            this.manualPage.ResumeLayout(false);
            this.manualPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.autoPage.ResumeLayout(false);
            this.autoPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgRecovery)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DORLAVIO.Ctrls.GWizardControl recoveryPages;
        private DORLAVIO.Ctrls.GWizardPage autoPage;
        private DORLAVIO.Ctrls.GWizardPage manualPage;
        private DORLAVIO.Ctrls.GLabel lbRecoveryStatusTitle;
        private DORLAVIO.Ctrls.GLabel lbRecoveryDescription;
        private DORLAVIO.Ctrls.GImage ImgRecovery;
        private DORLAVIO.Ctrls.GButton btnRepair;
        private DORLAVIO.Ctrls.GLinkLabel lblJumpManualPage;
        private DORLAVIO.Ctrls.GLabel lbManufatureSetp1;
        private DORLAVIO.Ctrls.GImage gImage1;
        private DORLAVIO.Ctrls.GLabel lbManufatureSetp2;
        private DORLAVIO.Ctrls.GLabel lbRecoveryModeOr;
    }
}
