using DORLAVIO.Ctrls;
namespace TunesGo.DeviceRes.Photo
{
    partial class CameraAppGuideForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
		private System.ComponentModel.IContainer components;
		private GWizardControl wizardControl;
		private GWizardPage guideInstallAppPage;
        private GWizardPage openAppPage;
        private GLabel lbOpenAppTitle;
        private GImage imgOpenApp;
        private GWizardPage requestPage;
        private GLabel lbRequestAccessPhotoTitle;
        private GImage imgRequestAccess;
        private GLabel lbRequestDeniedTitleWhenAdding;
        private GLabel lbRequestDeniedTitleWhenDeleting;
        private GLabel lbGuideInstallAppTitle;
        private GLabel lbKeepAppRunning1;
        private GLabel lbKeepAppRunning2;
        private GPanel pnlGuideInstall;
        private GPanel pnlCase1;
        private GImage imgStep1;
        private GLinkLabel lkStep1;
        private GPanel gPanel2;
        private GImage imgStep3;
        private GPanel gPanel1;
        private GImage imgStep2;
        private GLinkLabel lkStep2;
		private GButton btnInstallOK;
        private GLabel lbStep3;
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.wizardControl = new GWizardControl();
            this.requestPage = new GWizardPage();
            this.lbRequestDeniedTitleWhenAdding = new GLabel();
            this.lbRequestAccessPhotoTitle = new GLabel();
            this.imgRequestAccess = new GImage();
            this.lbRequestDeniedTitleWhenDeleting = new GLabel();
            this.lbKeepAppRunning2 = new GLabel();
            this.guideInstallAppPage = new GWizardPage();
            this.pnlGuideInstall = new GPanel();
            this.gPanel2 = new GPanel();
            this.imgStep3 = new GImage();
            this.gPanel1 = new GPanel();
            this.imgStep2 = new GImage();
            this.lkStep2 = new GLinkLabel();
            this.pnlCase1 = new GPanel();
            this.imgStep1 = new GImage();
            this.lkStep1 = new GLinkLabel();
            this.lbGuideInstallAppTitle = new GLabel();
            this.btnInstallOK = new GButton();
            this.openAppPage = new GWizardPage();
            this.lbOpenAppTitle = new GLabel();
            this.imgOpenApp = new GImage();
            this.lbKeepAppRunning1 = new GLabel();
            this.lbStep3 = new GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).BeginInit();
            this.wizardControl.SuspendLayout();
            this.requestPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRequestAccess)).BeginInit();
            this.guideInstallAppPage.SuspendLayout();
            this.pnlGuideInstall.SuspendLayout();
            this.gPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgStep3)).BeginInit();
            this.gPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgStep2)).BeginInit();
            this.pnlCase1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgStep1)).BeginInit();
            this.openAppPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgOpenApp)).BeginInit();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.ActivePage = this.guideInstallAppPage;
            this.wizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardControl.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.wizardControl.Location = new System.Drawing.Point(0, 0);
            this.wizardControl.Name = "wizardControl";
            this.wizardControl.Pages.Add(this.guideInstallAppPage);
            this.wizardControl.Pages.Add(this.openAppPage);
            this.wizardControl.Pages.Add(this.requestPage);
            this.wizardControl.Size = new System.Drawing.Size(740, 518);
            this.wizardControl.TabStop = true;
            // 
            // requestPage
            // 
            this.requestPage.GControls.AddRange(new GControl[] {
            this.lbRequestDeniedTitleWhenAdding,
            this.lbRequestAccessPhotoTitle,
            this.imgRequestAccess,
            this.lbRequestDeniedTitleWhenDeleting,
            this.lbKeepAppRunning2});
            this.requestPage.Location = new System.Drawing.Point(0, 0);
            this.requestPage.Name = "requestPage";
            this.requestPage.Size = new System.Drawing.Size(740, 518);
            this.requestPage.TabStop = false;
            // 
            // lbRequestDeniedTitleWhenAdding
            // 
            this.lbRequestDeniedTitleWhenAdding.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbRequestDeniedTitleWhenAdding.Location = new System.Drawing.Point(52, 54);
            this.lbRequestDeniedTitleWhenAdding.Name = "lbRequestDeniedTitleWhenAdding";
            this.lbRequestDeniedTitleWhenAdding.Size = new System.Drawing.Size(369, 90);
            this.lbRequestDeniedTitleWhenAdding.Text = "Please tap set now to allow TunesGo to access Photo.\r\nOtherwise you can\'t add phot" +
    "o to Camera Roll";
            // 
            // lbRequestAccessPhotoTitle
            // 
            this.lbRequestAccessPhotoTitle.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbRequestAccessPhotoTitle.Location = new System.Drawing.Point(52, 54);
            this.lbRequestAccessPhotoTitle.Name = "lbRequestAccessPhotoTitle";
            this.lbRequestAccessPhotoTitle.Size = new System.Drawing.Size(369, 90);
            this.lbRequestAccessPhotoTitle.Text = "Please open TunesGo app on iDevice, and allow TunesGo to access your Photo.";
            // 
            // imgRequestAccess
            // 
            this.imgRequestAccess.Location = new System.Drawing.Point(440, 54);
            this.imgRequestAccess.Name = "imgRequestAccess";
            this.imgRequestAccess.Size = new System.Drawing.Size(180, 225);
            this.imgRequestAccess.SkinName = "ENGAuthorizeAppImgs(7)";
            // 
            // lbRequestDeniedTitleWhenDeleting
            // 
            this.lbRequestDeniedTitleWhenDeleting.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbRequestDeniedTitleWhenDeleting.Location = new System.Drawing.Point(52, 54);
            this.lbRequestDeniedTitleWhenDeleting.Name = "lbRequestDeniedTitleWhenDeleting";
            this.lbRequestDeniedTitleWhenDeleting.Size = new System.Drawing.Size(369, 90);
            this.lbRequestDeniedTitleWhenDeleting.Text = "Please open TunesGo app on iDevice and tap “set now” to allow TunesGo to access P" +
    "hoto. Otherwise you can\'t delete camera.";
            // 
            // lbKeepAppRunning2
            // 
            this.lbKeepAppRunning2.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbKeepAppRunning2.ForeColor = System.Drawing.Color.FromArgb(255, 90, 0);
            this.lbKeepAppRunning2.Location = new System.Drawing.Point(52, 143);
            this.lbKeepAppRunning2.Name = "lbKeepAppRunning2";
            this.lbKeepAppRunning2.Size = new System.Drawing.Size(369, 107);
            this.lbKeepAppRunning2.Text = "Tips:\r\nWhile you add photo(s) to Camera Roll, please keep TunesGo App open. Otherw" +
    "ise it may cut off the photo import!";
            // 
            // guideInstallAppPage
            // 
            this.guideInstallAppPage.GControls.AddRange(new GControl[] {
            this.pnlGuideInstall,
            this.lbGuideInstallAppTitle,
            this.btnInstallOK});
            this.guideInstallAppPage.Location = new System.Drawing.Point(0, 0);
            this.guideInstallAppPage.Name = "guideInstallAppPage";
            this.guideInstallAppPage.Size = new System.Drawing.Size(740, 518);
            this.guideInstallAppPage.TabStop = false;
            // 
            // pnlGuideInstall
            // 
            this.pnlGuideInstall.GControls.AddRange(new GControl[] {
            this.gPanel2,
            this.gPanel1,
            this.pnlCase1});
            this.pnlGuideInstall.Location = new System.Drawing.Point(0, 57);
            this.pnlGuideInstall.Name = "pnlGuideInstall";
            this.pnlGuideInstall.Size = new System.Drawing.Size(740, 400);
            // 
            // gPanel2
            // 
            this.gPanel2.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.gPanel2.GControls.AddRange(new GControl[] {
            this.imgStep3,
            this.lbStep3});
            this.gPanel2.Location = new System.Drawing.Point(500, 0);
            this.gPanel2.Name = "gPanel2";
            this.gPanel2.Size = new System.Drawing.Size(220, 390);
            this.gPanel2.TabIndex = 4;
            // 
            // imgStep3
            // 
            this.imgStep3.Location = new System.Drawing.Point(14, 56);
            this.imgStep3.Name = "imgStep3";
            this.imgStep3.Size = new System.Drawing.Size(192, 328);
            this.imgStep3.SkinName = "InstallGuideImgs(2)";
            // 
            // gPanel1
            // 
            this.gPanel1.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.gPanel1.GControls.AddRange(new GControl[] {
            this.imgStep2,
            this.lkStep2});
            this.gPanel1.Location = new System.Drawing.Point(260, 0);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(220, 390);
            this.gPanel1.TabIndex = 4;
            // 
            // imgStep2
            // 
            this.imgStep2.Location = new System.Drawing.Point(14, 56);
            this.imgStep2.Name = "imgStep2";
            this.imgStep2.Size = new System.Drawing.Size(192, 328);
            this.imgStep2.SkinName = "InstallGuideImgs(1)";
            // 
            // lkStep2
            // 
            this.lkStep2.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lkStep2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lkStep2.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lkStep2.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lkStep2.LinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lkStep2.Location = new System.Drawing.Point(0, 3);
            this.lkStep2.Name = "lkStep2";
            this.lkStep2.Size = new System.Drawing.Size(220, 48);
            this.lkStep2.TabStop = true;
            this.lkStep2.Text = "2. Click \"View in App Store\"";
            this.lkStep2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lkStep2.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            // 
            // pnlCase1
            // 
            this.pnlCase1.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.pnlCase1.GControls.AddRange(new GControl[] {
            this.imgStep1,
            this.lkStep1});
            this.pnlCase1.Location = new System.Drawing.Point(20, 0);
            this.pnlCase1.Name = "pnlCase1";
            this.pnlCase1.Size = new System.Drawing.Size(220, 390);
            this.pnlCase1.TabIndex = 4;
            // 
            // imgStep1
            // 
            this.imgStep1.Location = new System.Drawing.Point(14, 99);
            this.imgStep1.Name = "imgStep1";
            this.imgStep1.Size = new System.Drawing.Size(192, 192);
            this.imgStep1.SkinName = "InstallGuideImgs(0)";
            // 
            // lkStep1
            // 
            this.lkStep1.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lkStep1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lkStep1.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lkStep1.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lkStep1.LinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lkStep1.Location = new System.Drawing.Point(0, 3);
            this.lkStep1.Name = "lkStep1";
            this.lkStep1.Size = new System.Drawing.Size(220, 48);
            this.lkStep1.TabStop = true;
            this.lkStep1.Text = "1. Turn On Camera and scan QR code below.";
            this.lkStep1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lkStep1.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            // 
            // lbGuideInstallAppTitle
            // 
            this.lbGuideInstallAppTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lbGuideInstallAppTitle.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lbGuideInstallAppTitle.Location = new System.Drawing.Point(20, 0);
            this.lbGuideInstallAppTitle.Name = "lbGuideInstallAppTitle";
            this.lbGuideInstallAppTitle.Size = new System.Drawing.Size(700, 42);
            this.lbGuideInstallAppTitle.Text = "To Transfer Photo to camera, you need to install dr.fone App firstly.";
            this.lbGuideInstallAppTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnInstallOK
            // 
            this.btnInstallOK.Location = new System.Drawing.Point(570, 470);
            this.btnInstallOK.Name = "btnInstallOK";
            this.btnInstallOK.Size = new System.Drawing.Size(150, 30);
            this.btnInstallOK.Text = "Already Installed";
            this.btnInstallOK.Click += new System.EventHandler(this.btnInstallOK_Click);
            // 
            // openAppPage
            // 
            this.openAppPage.GControls.AddRange(new GControl[] {
            this.lbOpenAppTitle,
            this.imgOpenApp,
            this.lbKeepAppRunning1});
            this.openAppPage.Location = new System.Drawing.Point(0, 0);
            this.openAppPage.Name = "openAppPage";
            this.openAppPage.Size = new System.Drawing.Size(740, 518);
            this.openAppPage.TabStop = false;
            // 
            // lbOpenAppTitle
            // 
            this.lbOpenAppTitle.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbOpenAppTitle.Location = new System.Drawing.Point(52, 54);
            this.lbOpenAppTitle.Name = "lbOpenAppTitle";
            this.lbOpenAppTitle.Size = new System.Drawing.Size(369, 74);
            this.lbOpenAppTitle.Text = "Please open TunesGo app on iDevice, and allow TunesGo to access your Photo.";
            // 
            // imgOpenApp
            // 
            this.imgOpenApp.Location = new System.Drawing.Point(440, 54);
            this.imgOpenApp.Name = "imgOpenApp";
            this.imgOpenApp.Size = new System.Drawing.Size(180, 225);
            this.imgOpenApp.SkinName = "ENGAuthorizeAppImgs(6)";
            // 
            // lbKeepAppRunning1
            // 
            this.lbKeepAppRunning1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbKeepAppRunning1.ForeColor = System.Drawing.Color.FromArgb(255, 90, 0);
            this.lbKeepAppRunning1.Location = new System.Drawing.Point(52, 140);
            this.lbKeepAppRunning1.Name = "lbKeepAppRunning1";
            this.lbKeepAppRunning1.Size = new System.Drawing.Size(369, 100);
            this.lbKeepAppRunning1.Text = "Tips:\r\nWhile you add photo(s) to Camera Roll, please keep TunesGo App open. Otherw" +
    "ise it may cut off the photo import!";
            // 
            // lbStep3
            // 
            this.lbStep3.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lbStep3.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lbStep3.Location = new System.Drawing.Point(0, 3);
            this.lbStep3.Name = "lbStep3";
            this.lbStep3.Size = new System.Drawing.Size(220, 48);
            this.lbStep3.Text = "3. Download dr.fone app.";
            this.lbStep3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // CameraAppGuideForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(740, 518);
            this.FullSkin = true;
            this.GControls.Add(this.wizardControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraAppGuideForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " ";
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).EndInit();
            this.wizardControl.ResumeLayout(false);
            this.requestPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgRequestAccess)).EndInit();
            this.guideInstallAppPage.ResumeLayout(false);
            this.pnlGuideInstall.ResumeLayout(false);
            this.gPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgStep3)).EndInit();
            this.gPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgStep2)).EndInit();
            this.pnlCase1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgStep1)).EndInit();
            this.openAppPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgOpenApp)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

    }
}
